/*
 * Pulses the object's scale between minMaxSize.x and minMaxSize.y on the axes chosen by axis. When
 * stopped, it eases the scale back to the one captured in OnAwake and then disables itself. Both
 * StartPinpong and StopPinpong enable the component, and isFinishing picks which branch OnUpdate
 * runs.
 */
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Helpers;

public class StretchObjectEffect : UpdateBehaviour
{
    [SerializeField] private float speed = 1f;
    [SerializeField] private Vector2 minMaxSize = Vector2.one ;
    [SerializeField] private Vector3 axis;
    [SerializeField] private bool enabledByDefault;

    private Transform m_Transform;	
    private Vector3 m_StartScale;	
    private float m_Pingpong;
    private Vector3 m_Scale;
    private bool isFinishing;
    
    public void OnAwake ()
    {
        m_Transform = GetComponent<Transform>();
        m_StartScale = m_Transform.localScale;

        if (enabledByDefault) StartPinpong();
        else StopPinpong();
    }
	
    public override void OnUpdate (float dt)
    {
        if (!isFinishing)
        {
            // Driven by Time.time rather than dt, so every instance with the same settings pulses
            // in step.
            m_Pingpong = MathW.PingPong (minMaxSize.x, minMaxSize.y, Time.time * speed);
            m_Scale = m_Transform.localScale;
            // Axis components of 0 or less keep the current scale. For example, axis (2, 0, 0)
            // sets x to twice the pulse value and leaves y and z unchanged.
            m_Transform.localScale = new Vector3 (axis.x > 0 ? m_Pingpong * axis.x : m_Scale.x,
                                                  axis.y > 0 ? m_Pingpong * axis.y : m_Scale.y,
                                                  axis.z > 0 ? m_Pingpong * axis.z : m_Scale.z);
        }
        else
        {
            // Lerping by dt * speed only approaches the start scale, so the loop stops once the
            // squared difference falls below 0.025.
            m_Transform.localScale = Vector3.Lerp(m_Transform.localScale, m_StartScale, dt * speed);
            var diff = m_StartScale - m_Transform.localScale;
            if (diff.sqrMagnitude < 0.025f)
            {
                isFinishing = false;
                enabled = false;
            }
        }
    }

    public void StartPinpong()
    {
        enabled = true;
        isFinishing = false;
    }
    
    public void StopPinpong()
    {
        // The component stays enabled so OnUpdate can run the ease-back.
        enabled = true;
        isFinishing = true;
    }
}
