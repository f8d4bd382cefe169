using UnityEngine;

public class CDetectedCollision : MonoBehaviour
{
    bool isDetected;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        if (isDetected == false)
            if(collider.tag.Equals("Ground"))
            {
                transform.parent.parent.GetComponent<CEnemyBat>().DetectedGround();
                isDetected = true;
            }
    }
}
