/*
 * On any collision, plays "death02" on the parent's Animation, detaches the parent from its own
 * parent and, one second later, calls GameOver on the assigned gameController.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameController gameController;

    private void OnCollisionEnter(Collision col)
    {
        transform.parent.gameObject.animation.CrossFade("death02");

        transform.parent.parent = null;

        StartCoroutine(RestartAfter());
    }

    private IEnumerator RestartAfter()
    {
        yield return new WaitForSeconds(1);

        gameController.GameOver();
    }

    private void OnTriggerEnter(Collider col)
    {
    }

    private void Update()
    {
    }
}
