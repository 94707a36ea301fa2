/// <summary>
/// Two modes for CommentManager's private commentType; GameScene chooses DoUnactive.
/// </summary>
public enum CommentType
{
    AuUnactive,
    DoUnactive
}
