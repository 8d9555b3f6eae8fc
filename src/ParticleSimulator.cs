using UnityEngine;

/// <summary>
/// Point-mass simulation: momentum P is integrated with explicit Euler in FixedUpdate, and velocity
/// is derived from it as P/m.
/// </summary>
public class ParticleSimulator : MonoBehaviour 
{    
    // constants defining the rigid body
    public float m = 1f;                 // mass

    /// <summary>
    /// Initial linear momentum, not velocity; with m = 2 a P0 of (4,0,0) starts the particle at 2
    /// units per second.
    /// </summary>
    public Vector3 P0 = Vector3.zero;

    public RigidBodyRotator center; // the rigid body is attracted towards this object by a central force

    // "state" of the rigid body
    private Vector3 rcm;      // center of mass
    private Vector3 P;        // linear momentum

    // intermediate quantities that need to be stored, because we don't want to recompute them every frame (they only change after the state changes)
    private Vector3 v;        // velocity

    // values we'll set in our "ODE" function
    private Vector3 F;        // total force

    // force applied by the mouse
    private Vector3 Fmouse;

    // gravitational attraction constant
    public float g;

    // spring force constant
    public float k = 1f;
    
    // damping constants
    public float c = 0.2f;

    // force due to the mouse constant
    public float FmouseModulus = 10f;

    private void Start()
    {
        // get the center of mass from the current object transform 
        rcm = transform.position;

        // assign the initial state
        P = P0;

        // fix the auxiliary state variables (v)
        UpdateAuxState();

        // calculate the external forces (forces cancel each other out inside a body)
        CalculateForce();
    }
    
    private void Update() 
    {
        // Input is sampled every rendered frame, but Fmouse is only consumed in FixedUpdate, so a
        // held button keeps pushing across physics steps.
        ReadInput();
    }

    private void FixedUpdate()
    {
        UpdateSimulation();
        Debug.DrawRay(rcm, v, Color.red);
        Debug.DrawRay(rcm, F, Color.blue);
    }

    private void UpdateSimulation()
    {
        // Forces are computed from the state before the step, which makes this an explicit Euler
        // step.
        CalculateForce();
        SolveODE();
        UpdateAuxState();
        transform.position = rcm;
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
            
            // The return value is ignored; when nothing is hit, hit.transform stays null and the
            // comparison below fails, leaving Fmouse unchanged.
            Physics.Raycast(mouseRay, out hit);

            if (hit.transform == transform)
            {
                // Left button pushes along the view ray, middle button pulls towards the camera.
                Fmouse = sign * FmouseModulus * mouseRay.direction;
            }
        }
        else
        {
            Fmouse = Vector3.zero;
        }
    }

    private void UpdateAuxState()
    {
        // m must be nonzero, otherwise v becomes infinite or NaN.
        v = P/m;
    }

    private void SolveODE()
    {
        EulerSolveODE();
    }
    
    private void EulerSolveODE()
    {
        // let's do a simple explicit Euler integration
        float h = Time.fixedDeltaTime;
        // Uses the velocity from the previous state, so position lags momentum by one step.
        rcm += v * h;  // the step the particle travels is equal to its velocity over time (h is the time period)
        P += F * h;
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
        // Inverse-square attraction: at distance 2 with g = 1, m = 1 the magnitude is 0.25. At
        // zero distance normalized gives zero, so the result is 0/0 and NaN.
        return -g * m * r.normalized/r.sqrMagnitude;
    }

    private Vector3 DragForce()
    {
        return -c * v;
    }

}
