// Stand-in for the ad SDK's scene scripts: no ad is shown; an interstitial request is printed
// and counted.
using UnityEngine;

public class ShowInterstitial : MonoBehaviour
{
    public int Requests;

    public void showInterstitial()
    {
        Requests++;
        Debug.Log("Interstitial requested");
    }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
}
