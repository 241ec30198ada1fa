/// <summary>
/// Kinds of message, plain or with an image; Unknown is the zero default.
/// </summary>
public enum NativeMessageType
{
    Unknown,
    Message,
    ImageMessage
}
