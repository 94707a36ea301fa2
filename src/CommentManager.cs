using UnityEngine;
using UnityEngine.UI;

public class CommentManager : MonoBehaviour
{
    //--------------SerializeField--------------
    [SerializeField]
    CommentType commentType;

    //--------------Variable--------------
    public GameObject CommentHolder;
    public Text CommentText;
    //--------------Function--------------

    //function for Show Comment with the given text
    public void Comment(string Com)
    {
        // Both references must be assigned, or nothing is shown and only an error is logged.
        if (CommentHolder != null && CommentText != null)
        {
            switch (commentType)
            {
                //it will always show the comment
                case CommentType.AuUnactive:
                    {
                        CommentText.text = Com;
                        CommentHolder.SetActive(true);
                        break;
                    }
                //It will deactivate the Comment holder before showing it again
                case CommentType.DoUnactive:
                    {
                        // Turning the holder off before turning it on again runs OnDisable and
                        // OnEnable on its components, so enable-driven effects restart even if the
                        // comment was already showing.
                        CommentHolder.SetActive(false);
                        CommentText.text = Com;
                        CommentHolder.SetActive(true);
                        break;
                    }
                // Any other type leaves the holder and text unchanged, with no error logged.
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            Debug.LogError("Can't  Finde Comment Holde Objects");
        }


    }
}
