// Stand-in for the Cinemachine package (Cinemachine, Cinemachine.Utility): not the real thing. The
// brain picks the enabled virtual camera of highest priority (latest enabled on a tie), blends to it
// over its default blend, and places its own camera at the virtual camera's pose.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear }

        public Style m_Style;
        public float m_Time;

        public CinemachineBlendDefinition(Style style, float time)
        {
            m_Style = style;
            m_Time = time;
        }
    }

    /// <summary>An input-driven axis: Value moves by input x m_MaxSpeed per second, wrapped or clamped.</summary>
    [Serializable]
    public struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
        public float m_MinValue;
        public float m_MaxValue;
        public bool m_Wrap;
        public string m_InputAxisName;
        public bool m_InvertInput;

        internal void Update(float deltaTime)
        {
            if (!string.IsNullOrEmpty(m_InputAxisName))
                Value += Input.GetAxis(m_InputAxisName) * (m_InvertInput ? -1 : 1) * m_MaxSpeed * deltaTime;
            float range = m_MaxValue - m_MinValue;
            if (m_Wrap && range > 0)
                Value = m_MinValue + Mathf.Repeat(Value - m_MinValue, range);
            else
                Value = Mathf.Clamp(Value, m_MinValue, m_MaxValue);
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    /// <summary>Aim: the rotation comes from the vertical and horizontal axes.</summary>
    public class CinemachinePOV : CinemachineComponentBase
    {
        public AxisState m_VerticalAxis = new AxisState { m_MinValue = -70, m_MaxValue = 70, m_MaxSpeed = 300, m_InputAxisName = "Mouse Y", m_InvertInput = true };
        public AxisState m_HorizontalAxis = new AxisState { m_MinValue = -180, m_MaxValue = 180, m_MaxSpeed = 300, m_Wrap = true, m_InputAxisName = "Mouse X" };
    }

    /// <summary>Body: the camera stands m_CameraDistance behind the Follow target along its view.</summary>
    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_CameraDistance = 10f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int m_Priority = 10;
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>() ?? gameObject.AddComponent<T>();

        /// <summary>Body, then aim; the result is written to this camera's transform, as Cinemachine does.</summary>
        internal void UpdateState(float deltaTime)
        {
            var pov = GetCinemachineComponent<CinemachinePOV>();
            var body = GetCinemachineComponent<CinemachineFramingTransposer>();
            Quaternion rotation = transform.rotation;
            if (pov != null)
            {
                pov.m_HorizontalAxis.Update(deltaTime);
                pov.m_VerticalAxis.Update(deltaTime);
                rotation = Quaternion.Euler(pov.m_VerticalAxis.Value, pov.m_HorizontalAxis.Value, 0);
            }
            Vector3 position = transform.position;
            if (Follow != null && body != null)
                position = Follow.position - rotation * Vector3.forward * body.m_CameraDistance;
            if (pov == null && LookAt != null && LookAt.position != position)
                rotation = Quaternion.LookRotation(LookAt.position - position);
            transform.position = position;
            transform.rotation = rotation;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public enum UpdateMethod { FixedUpdate, LateUpdate, SmartUpdate, ManualUpdate }
        public enum BrainUpdateMethod { FixedUpdate, LateUpdate }

        public bool m_IgnoreTimeScale;
        public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;
        public BrainUpdateMethod m_BlendUpdateMethod = BrainUpdateMethod.LateUpdate;
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

        CinemachineVirtualCamera live;
        Vector3 blendFromPosition;
        Quaternion blendFromRotation;
        float blendElapsed;
        float blendDuration;

        public bool IsBlending => blendElapsed < blendDuration;
        public CinemachineVirtualCamera ActiveVirtualCamera => live;

        /// <summary>
        /// The brain always updates in the engine's late pass here, ignoring m_UpdateMethod and
        /// m_BlendUpdateMethod, which in Cinemachine choose fixed, late, smart or manual updating.
        /// </summary>
        internal override void EngineLateUpdate()
        {
            var next = FindObjectsOfType<CinemachineVirtualCamera>().Where(v => v.enabled)
                .OrderByDescending(v => v.m_Priority).ThenByDescending(v => v.enableOrder).FirstOrDefault();
            float deltaTime = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (next != live)
            {
                bool blend = live != null && m_DefaultBlend.m_Style != CinemachineBlendDefinition.Style.Cut;
                blendFromPosition = transform.position;
                blendFromRotation = transform.rotation;
                blendElapsed = 0;
                blendDuration = blend ? m_DefaultBlend.m_Time : 0;
                live = next;
            }
            else
            {
                blendElapsed += deltaTime;
            }
            if (live == null)
                return;
            live.UpdateState(deltaTime);
            float t = IsBlending ? blendElapsed / blendDuration : 1f;
            // Only EaseInOut is eased here; every other non-cut style blends linearly, whereas
            // Cinemachine gives EaseIn, EaseOut, HardIn and HardOut curves of their own.
            if (m_DefaultBlend.m_Style == CinemachineBlendDefinition.Style.EaseInOut)
                t = t * t * (3f - 2f * t);
            transform.position = Vector3.Lerp(blendFromPosition, live.transform.position, t);
            transform.rotation = Quaternion.Slerp(blendFromRotation, live.transform.rotation, t);
        }
    }
}

namespace Cinemachine.Utility
{
    public static class Damper
    {
        const float LogNegligibleResidual = -4.6051702f;

        /// <summary>The part of initial to apply this frame so that 1% of it is left after dampTime.</summary>
        public static float Damp(float initial, float dampTime, float deltaTime)
        {
            if (dampTime < 1e-4f || Mathf.Abs(initial) < 1e-4f)
                return initial;
            if (deltaTime < 1e-4f)
                return 0;
            return initial * (1 - MathF.Exp(LogNegligibleResidual * deltaTime / dampTime));
        }
    }

    public static class UnityVectorExtensions
    {
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) => vector - planeNormal * Vector3.Dot(vector, planeNormal);
    }
}
