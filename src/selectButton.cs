using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level button on the level menu. GameManager.SetLevelsSelection fills it in; the button's
/// click runs OpenThisLevel.
/// </summary>
public class selectButton : MonoBehaviour
{
    public GameManager Manager;
    public int WorldIndex;
    public GameObject Luck;
    public Text LevelNum;

    public void OpenThisLevel()
    {
        Manager.OpenLevel(WorldIndex);
    }
}
