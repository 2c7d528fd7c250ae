using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchController : MonoBehaviour
{
    public GameObject laze;
    private bool sinking;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The first ball touching the switch hides laze, then the switch sinks 0.5 units over five
    /// 0.02 s steps and disables itself.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other) {
        if(other.gameObject.CompareTag("Ball") && !sinking)
        {
            sinking = true;
            laze.SetActive(false);
            StartCoroutine(DisableMe());
        }
    }

    IEnumerator DisableMe()
    {
        for (int i = 0; i < 5; i++)
        {
            transform.position -= new Vector3(0f, 0.1f, 0f);
            yield return new WaitForSeconds(0.02f);
        }
        gameObject.SetActive(false);
    }

}
