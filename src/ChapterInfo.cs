/*
 * Holds a chapter title together with the list of its stages.
 */
using System.Collections.Generic;

public class ChapterInfo
{
	public string title;
	public List<StageInfo> stageInfoList;
}
