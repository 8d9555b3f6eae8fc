using UnityEngine;

/// <summary>
/// Spins its own transform at a constant angular velocity w, with no torque or damping.
/// </summary>
public class RigidBodyRotator : MonoBehaviour
{   
    private Quaternion q;     // orientation as a quaternion (also part of "state")

    public Vector3 w;         // angular velocity

    // Start is called before the first frame update
    void Start()
    {
        // set the orientation from the current object transform
        q = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        float h = Time.fixedDeltaTime;
        // Rotation angle covered in one fixed step.
        float angle = w.magnitude * h;
        Vector3 v = Mathf.Sin(angle/2) * w.normalized;
        
        Quaternion wq_h = new Quaternion(v.x, v.y, v.z, Mathf.Cos(angle/2));
        // Right multiplication applies the step in the object's local frame.
        q *= wq_h;
        
        transform.rotation = q;

        Debug.DrawRay(transform.position, w);
    }
}
