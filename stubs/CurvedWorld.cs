// Stand-in for the curved-world shader asset's controller: it holds the bend that the asset's
// shaders would read; nothing is drawn.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X, _V_CW_Bias_X, _V_CW_Bend_Y, _V_CW_Bias_Y;
    }
}
