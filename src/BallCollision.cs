/*
 * Turns the ball's trigger contacts into changes on the shared GameManager, keyed by the other
 * collider's tag: BO, BU and BA set Pathtype to 2, 1 and 0, Out and Obstacl set isFalling, Glass
 * and ColorC add a coin, and Finish spawns EndEffect. Each tag has its own if, so one contact runs
 * at most one branch.
 */
using UnityEngine;

public class BallCollision : MonoBehaviour
{
    public GameManager Manager;
    public GameObject EndEffect;
    private void OnCollisionEnter(Collision collision)
    {
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BO"))
        {
            Manager.Pathtype = 2;
        }
        if (other.CompareTag("BU"))
        {
            Manager.Pathtype = 1;
        }
        if (other.CompareTag("BA"))
        {
            Manager.Pathtype = 0;
        }
        if (other.CompareTag("Out"))
        {
            Manager.isFalling = true;
        }
        if (other.CompareTag("Obstacl"))
        {
            Manager.isFalling = true;
            // Destroying the obstacle means it cannot trigger again.
            Destroy(other.gameObject);
        }
        if (other.CompareTag("Glass"))
        {
            Manager.AddCoins(1);
        }
        if (other.CompareTag("ColorC"))
        {
            // The colour index comes from the touched object's CColorScript and is passed on
            // before the coin is added.
            int ColorIndex = other.GetComponent<CColorScript>().ColorIndex;
            Manager.SetRandomColor(ColorIndex);
            Manager.AddCoins(1);
        }
        if(other.CompareTag("Finish"))
        {
            Instantiate(EndEffect, other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }

    }

}
