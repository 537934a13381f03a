/*
 * Two effect players that drive particle systems. ParticlePlayer uses the single ParticleSystem on
 * its own object, fetched on first use. ParticlePlayerChilds uses an inspector-filled array of
 * systems. Both run the base Play first, so the object is placed and active before particles
 * start, and stop their particles before the base Stop deactivates and detaches the object.
 * IsPlaying reports particle state rather than the base flag.
 */
using UnityEngine;

namespace GraphicEffects
{
    /// <summary>
    /// "Штатный" эффект частиц
    /// особенность: частицы состоят из одного объекта с одной системой,
    /// при закрытии система выключается, при открытии система сбрасывается и начинает по новой воспроизведение
    /// </summary>
    [System.Serializable, RequireComponent(typeof(ParticleSystem))]
    public class ParticlePlayer : EffectPlayer
    {
        /// <summary>
        /// Cache filled by the Particles getter on first access.
        /// </summary>
        private ParticleSystem m_particles;

        public override void Play(Transform parent, Vector3 pos, Quaternion rot)
        {
            base.Play(parent, pos, rot);

            Particles.Play();
        }

        public override void Stop()
        {
            // Stopped while the object is still active and parented, before base.Stop changes
            // both.
            Particles.Stop();
            
            base.Stop();
        }

        public override bool IsPlaying
        {
            // Reads the particle system's own state; the setter only stores the base flag, which
            // this getter ignores.
            get
            { return Particles.isPlaying;}
            protected set
            { base.IsPlaying = value;}
        }

        public ParticleSystem Particles
        {
            get
            {
                // RequireComponent ensures the lookup finds a ParticleSystem on this object.
                if (m_particles == null)
                { m_particles = GetComponent<ParticleSystem>(); }
                return m_particles;
            }
        }
    }

    /// <summary>
    /// Системный эффект.Сложный, состоящий из нескольких объектов
    /// </summary>
    [System.Serializable]
    public class ParticlePlayerChilds : EffectPlayer
    {
        [SerializeField]
        private ParticleSystem[] m_particles = new ParticleSystem[0];

        public override void Play(Transform parent, Vector3 pos, Quaternion rot)
        {
            base.Play(parent, pos, rot);

            // With the default empty array, Play only places and activates the object.
            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i].Play();
            }
        }

        public override void Stop()
        {
            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i].Stop();
            }
            base.Stop();
        }

        /// <summary>
        /// Only the getter is overridden: it is true if any listed system is playing and false for
        /// an empty array.
        /// </summary>
        public override bool IsPlaying
        {
            get
            {
                for (int i = 0; i < m_particles.Length; i++)
                {
                    if (m_particles[i].isPlaying)
                        return true;
                }
                return false;
            }
        }
    }
}
