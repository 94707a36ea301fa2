/// <summary>
/// Two-value setting; GameScene sets GiftScript's private UseUpdate to True.
/// </summary>
public enum TrueOrFalse
{
    True,
    False
}
