using System;
using Random = UnityEngine.Random;

public class ExampleWheelController : UnityEngine.MonoBehaviour
{
    public float acceleration;
    public UnityEngine.Renderer motionVectorRenderer;

    private UnityEngine.Rigidbody m_Rigidbody;


    private void Start()
    {
        m_Rigidbody = GetComponent<UnityEngine.Rigidbody>();
        // Raises the spin cap so the wheel can turn faster than Rigidbody's default limit.
        m_Rigidbody.maxAngularVelocity = 100;
    }


    private void Update()
    {
        // When both arrows are held, Up wins.
        if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new UnityEngine.Vector3(-1 * acceleration, 0, 0), UnityEngine.ForceMode.Acceleration);
        }
        else if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new UnityEngine.Vector3(1 * acceleration, 0, 0), UnityEngine.ForceMode.Acceleration);
        }
        // Spin about local X is scaled to a shader amount. For example, -20 rad/s gives 0.2, and
        // anything beyond 25 rad/s is clamped to ±0.25.
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer) {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, UnityEngine.Mathf.Clamp(amount, -0.25f, 0.25f));
        }
    }

    private static class Uniforms
    {
        internal static readonly int _MotionAmount = UnityEngine.Shader.PropertyToID("_MotionAmount");
    }
}
