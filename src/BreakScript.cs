using UnityEngine;

public class BreakScript : MonoBehaviour {
    public Animator anim;
    public Collider[] Colls;
    public MeshRenderer Break;
    public float Speed;

    public Vector3 position1 = new Vector3(0, 0, 0);   //first position
    /// <summary>
    /// This is entered as an offset from the object's starting position. Start turns it into an
    /// absolute point.
    /// </summary>
    public Vector3 position2 = new Vector3(2,2,2);   //second position
                                                             //The distance tolerance that the game object has to reach towards the target. Once it gets near this distance from the target, it will get the next destination.
    public float distanceTolerance = 0.5f;

    private Vector3 currentTargetDestination;
    // Use this for initialization
    void Start ()
    {
        position1 = transform.position;
        // For example, a start of (1,0,0) with offset (2,2,2) gives the turn point (3,2,2).
        position2 = position1 + position2;
        currentTargetDestination = position2;
    }
    /// <summary>
    /// Destroys every collider in Colls, skipping empty slots. The string argument is not read.
    /// </summary>
    public void Setanim(string Valu)
    {
        for (int i = 0; i < Colls.Length; i++)
        {

            if (Colls[i] != null)
            {
                Destroy(Colls[i]);
            }
        }
    }
    // Update is called once per frame
    void Update ()
    {
        transform.position = Vector3.MoveTowards(transform.position, currentTargetDestination, Speed * Time.deltaTime);

        // MoveTowards never overshoots, so the target is reached exactly. Any non-negative
        // tolerance therefore flips the direction, while a negative one never does.
        if (Vector3.Distance(transform.position, currentTargetDestination) <= distanceTolerance)
        {
            if (currentTargetDestination == position1)
            {
                currentTargetDestination = position2;
            }
            else
            {
                currentTargetDestination = position1;
            }

        }
    }
}
