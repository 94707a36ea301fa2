/*
 * Hides every star and the submit button at start, shows the first value+1 stars when a zero-based
 * star index is chosen, and opens the configured URL on submit.
 */
using UnityEngine;

public class RateSystem : MonoBehaviour
{
    [Header("________________ Buttons ________________")]
    [SerializeField] GameObject[] Stars;
    [SerializeField] GameObject SubmiteButton;
    [Header("___________________URL___________________")]
    [SerializeField] string URL;
    [SerializeField] CommentManager Commenter;
    int Value;
    private void Start()
    {
        SubmiteButton.SetActive(false);
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].SetActive(false);
        }
    }

    public void SetStarTo(int value)
    {
        Value = value + 1;
        for (int i = 0; i < Stars.Length; i++)
        {
            // An index of 2 turns stars 0 through 2 on and the rest off.
            Stars[i].SetActive(i + 1 <= value + 1);
        }
        SubmiteButton.SetActive(value + 1 > 0);
    }

    public void Submite()
    {
        Application.OpenURL(URL);
    }
}
