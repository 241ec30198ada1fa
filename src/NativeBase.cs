/*
 * Defines the string keys for native message fields, and the abstract NativeBase. NativeBase is a
 * ScriptableObject whose subclasses receive a NativeParamBase through Request and act on its
 * action.
 */
using UnityEngine;

/// <summary>
/// The keys are static readonly fields, not const, so each one is read from the class at run time.
/// </summary>
public class NativeStringKey
{
	public static readonly string action = "action";
	public static readonly string result = "result";
	public static readonly string error = "error";
	public static readonly string status = "status";
	public static readonly string message = "message";
    public static readonly string receiverId = "receiverId";
    public static readonly string executeUrl = "executeUrl";
    public static readonly string templateId = "templateId";
    public static readonly string imagePath = "imagePath";
    public static readonly string metaInfo = "metaInfo";
	    public static readonly string authorized = "authorized";
    public static readonly string access_token = "access_token";
    public static readonly string refresh_token = "refresh_token";
}

public abstract class NativeBase : ScriptableObject
{
    public abstract void Request(NativeParamBase param);
}
