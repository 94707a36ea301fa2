/*
 * Spins a Rigidbody wheel with the arrow keys and shows its spin on a material. Start raises
 * maxAngularVelocity to 100 so torque can keep building. Update applies torque about local x, then
 * writes the spin to _MotionAmount.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;


    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }


    private void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);
        }
        // An x spin of 20 rad/s gives -0.2, and past 25 rad/s either way the clamp holds it at
        // ±0.25.
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer) {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }

    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
