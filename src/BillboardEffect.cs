/*
 * Plays a sprite-sheet animation on a renderer that is turned toward the main camera. Deploy calls
 * StartAnim, which works out the cell size and the last frame index, resets the clock and shows
 * the renderer. Each Update then picks a frame from the elapsed time and fps and moves the texture
 * offset to that grid cell. Once the last frame is passed, a looping effect wraps around. A
 * one-shot effect does one of three things: it hides, or it disables itself through WorkOut
 * (non-particle entities are first added to Global.nomineeEffectControllerList), or it holds the
 * end frame.
 */
using UnityEngine;

public class BillboardEffect : EffectController 
{
	public int 		colCount	= 1;
	public int 		rowCount	= 1;
	
	public int 		fps			= 10;
	
	public Renderer 		targetRenderer;
	
	public bool 			isOneShot	= false;
	public EndActions 		onAnimEnd 	= EndActions.DoNothing;
    public int              startFrameIdx;
    public int              frameCount;
	protected int			endFrameIdx;				//startFrameIdx + frameCount - 1

	public int 				rowNumber;
	public int 				colNumber;	
    protected int   totalCellCount = 1;
    protected Vector2   cellSize = Vector2.zero;

	public Vector2		offset;
	public float		sinceStartTime;



	protected Transform		targetCameraTransform;

	protected bool		isPlaying;
	protected int		currentFrameIdx;

    public enum EndActions
    {
        DoNothing,
        Hide,
        WorkOut
    }

	protected override void Awake()
	{
		base.Awake();

		targetCameraTransform = Camera.mainCamera.transform;
		
		isPlaying = false;

		targetRenderer.enabled = false;
	}
	
	void Update()
	{
		if (isPlaying)
		{
			SetSpriteAnimation();

            thisTransform.LookAt(targetCameraTransform);
            thisTransform.Rotate(new Vector3(90f, 0, 0));
		}
	}

	public override void Deploy(Vector3 position, Quaternion rotation) {
		base.Deploy(position,rotation);

		StartAnim();
	}

	void WorkOut()
	{
        if (entityType != EffectController.EntityType.PARTICLE)
        {
            Global.nomineeEffectControllerList.Add(this);
        }

		thisGameObject.SetActiveRecursively(false);
	}

	public void StartAnim()
	{
		thisGameObject.SetActiveRecursively(true);

		cellSize 	= new Vector2(1f / colCount, 1f / rowCount);
		totalCellCount 	= rowCount * colCount;
		
		endFrameIdx = startFrameIdx + frameCount - 1;
		
		sinceStartTime = 0.0f;
		rowNumber = 0;
		colNumber = 0;
		
		isPlaying = true;
		SetSpriteAnimation();

        thisTransform.LookAt(targetCameraTransform);
        thisTransform.Rotate(new Vector3(90f, 0, 0));
		targetRenderer.enabled = true;
	}
	
	void Hide()
	{
	}
	
	void SetSpriteAnimation()
	{
		sinceStartTime += Time.deltaTime;
		// With fps 10, startFrameIdx 2 and 0.35 s elapsed, the index is (int)(3.5 + 2) = 5.
		currentFrameIdx = (int) (sinceStartTime * fps + startFrameIdx);

		if (currentFrameIdx > endFrameIdx)
		{
			if (isOneShot)
			{
				if (onAnimEnd == EndActions.Hide)
				{
					isPlaying = false;
					thisGameObject.SetActiveRecursively(false);
					targetRenderer.enabled = false;
				}
				else if (onAnimEnd == EndActions.WorkOut)
				{
					WorkOut();
				}
				else
				{
					currentFrameIdx = endFrameIdx;
				}
			}
			else
			{
				//현재 위치는 계속 loop하면서 보여준다
				currentFrameIdx = (currentFrameIdx - startFrameIdx) % frameCount + startFrameIdx;
			}
		}
		
		int currentCol	= currentFrameIdx % colCount;		
		int currentRow	= currentFrameIdx / colCount;		
		// V is counted from the top. With rowCount 4 the cell height is 0.25, so row 0 gets a y
		// offset of 0.75 and row 1 gets 0.5.
		offset			= new Vector2(
			(currentCol + colNumber) * cellSize.x, 
			1f - cellSize.y - (currentRow + rowNumber) * cellSize.y);


		targetRenderer.material.SetTextureOffset("_MainTex", offset);
		targetRenderer.material.SetTextureScale("_MainTex", cellSize);
	}
}
