using UnityEngine;

/// <summary>
/// Rigid body state is position, orientation, linear and angular momentum; v, R, Iinv and w are
/// derived from it in UpdateAuxState.
/// </summary>
public class RigidBodySimulator : MonoBehaviour 
{    
    // constants defining the rigid body
    public float m = 1f;                 // mass
    /// <summary>
    /// Inverse inertia tensor in body space; the identity makes w equal to L.
    /// </summary>
    public Matrix4x4 Ibodyinv = Matrix4x4.identity;   

    public Vector3 P0 = Vector3.zero;
    public Vector3 L0 = Vector3.zero;

    public RigidBodyRotator center; // the rigid body is attracted towards this object by a central force

    // "state" of the rigid body
    private Vector3 rcm;      // center of mass
    private Quaternion q;     // orientation as a quaternion (also part of "state")
    private Vector3 P;        // linear momentum
    private Vector3 L;        // angular momentum

    // intermediate quantities that need to be stored, because we don't want to recompute them every frame (they only change after the state changes)
    private Vector3 v;        // velocity
    private Matrix4x4 R;        // rotation matrix constructed from q
    private Matrix4x4 Iinv;     // inverted I, computed from R
    private Vector3 w;        // angular velocity

    // values we'll set in our "ODE" function
    private Vector3 F;        // total force
    private Vector3 T;        // total torque

    // force and torque applied by the mouse
    private Vector3 Fmouse;
    private Vector3 Tmouse;

    // gravitational attraction constant
    public float g;

    // spring force constant
    public float k = 1f;
    
    // damping constants
    public float b = 0.2f;
    public float c = 0.2f;

    // torque due to the mouse constant
    public float FmouseModulus = 10f;

    private void Start()
    {
        // get the center of mass from the current object transform 
        rcm = transform.position;

        // set the orientation from the current object transform
        q = transform.rotation;

        // assign the initial state
        P = P0;
        L = L0;

        // fix the auxiliary state variables (including v, w, R, and Iinv)
        UpdateAuxState();

        // calculate the external forces/torques (forces and torques cancel each other out inside a body)
        CalculateForce();
        CalculateTorque();
    }
    
    private void Update() 
    {
        ReadInput();
    }

    private void FixedUpdate()
    {
        UpdateSimulation();
        Debug.DrawRay(rcm, w);
        Debug.DrawRay(rcm, v, Color.red);
    }

    private void UpdateSimulation()
    {
        // Force and torque must come before SolveODE, because the step reads F and T.
        CalculateForce();
        CalculateTorque();
        SolveODE();
        // Must follow SolveODE so that v and w match the new P, L and q for the next step.
        UpdateAuxState();
        transform.position = rcm;
        transform.rotation = q;
    }

    private void ReadInput()
    {
        int sign;
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            if (Input.GetMouseButton(2))
            {
                sign = -1;
            }
            else
            {
                sign = 1;
            }

            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            
            Physics.Raycast(mouseRay, out hit);

            if (hit.transform == transform)
            {
                // Torque is the lever arm from the centre of mass to the hit point crossed with
                // the same force applied below.
                Tmouse = Vector3.Cross(hit.point - rcm, sign * FmouseModulus * mouseRay.direction);
                Fmouse = sign * FmouseModulus * mouseRay.direction;
            }
        }
        else
        {
            Tmouse = Vector3.zero;
            Fmouse = Vector3.zero;
        }
    }

    private void UpdateAuxState()
    {
        // The additive quaternion step drifts away from unit length; without renormalising, R
        // would scale the body as well as rotate it.
        q = Normalize(q);
        v = P/m;
        R = RotationFromQuaternion(q);
        // Rotates the body-space inverse inertia into world space: R Ibody⁻¹ Rᵀ.
        Iinv = R * Ibodyinv * R.transpose;
        w = Iinv.MultiplyVector(L);
    }

    private void SolveODE()
    {
        EulerSolveODE();
    }
    
    private void EulerSolveODE()
    {
        // let's do a simple explicit Euler integration
        float h = Time.fixedDeltaTime;
        rcm += v * h;  // the step the particle travels is equal to its velocity over time (h is the time period)
        P += F * h;

        // q=q+0.5h*[0,w]*q
        Quaternion wq = new Quaternion(w.x, w.y, w.z, 0);
        // Left multiplication by [0,w] treats w as a world-space angular velocity.
        Quaternion qwq = wq * q;

        q.w += qwq.w * 0.5f * h;
        q.x += qwq.x * 0.5f * h;
        q.y += qwq.y * 0.5f * h;
        q.z += qwq.z * 0.5f * h;

        //L+=Th
        L += T * h;
    }

    private void CalculateForce()
    {
        // F = attraction towards center (like gravity, but attracted towards a different point)
        F = Fmouse + GravitationalForce() + SpringForce() + DragForce();
    }

    private Vector3 SpringForce()
    {
        Vector3 r = rcm - center.transform.position;
        return -k * r;
    }

    private Vector3 GravitationalForce()
    {
        Vector3 r = rcm - center.transform.position;
        return -g * m * r.normalized/r.sqrMagnitude;
    }

    private Vector3 DragForce()
    {
        return -c * v;
    }

    private void CalculateTorque()
    {
        T = Tmouse + DragTorque();
    }

    private Vector3 DragTorque()
    {
        // Angular damping opposes the current angular velocity.
        return -b * w;
    }

    // helper functions for doing quaternion math
    private Matrix4x4 RotationFromQuaternion(Quaternion q)
    {
        return Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
    }

    private Quaternion Normalize(Quaternion q)
    {
        Quaternion normed = new Quaternion();
        // A zero quaternion would divide by zero here.
        float mag = Mathf.Sqrt(q.w*q.w + q.x*q.x + q.y*q.y + q.z*q.z);
        normed.w = q.w/mag;
        normed.x = q.x/mag;
        normed.y = q.y/mag;
        normed.z = q.z/mag;

        return normed;
    }
}
