using UnityEngine;

namespace CellConnect2
{
    /// <summary>
    /// Spawns the board's one-shot particle effects from its prefabs and removes each effect once
    /// it has played.
    /// </summary>
    public class MSOnPSManager : Singleton<MSOnPSManager>
    {
        public GameObject SmallStarBurst;
        public GameObject Dust;
        public float EffectLifeTime = 2f;

        void Awake()
        {
            Singleton<MSOnPSManager>.Me = this;
        }

        public void CreateSmallStarBrust(Vector3 pos)
        {
            GameObject burst = Instantiate(SmallStarBurst, pos, Quaternion.identity);
            Destroy(burst, EffectLifeTime);
        }

        /// <summary>
        /// Dust in the given colour where the tile stands; callers set its sorting order.
        /// </summary>
        public GameObject CreateDust(Transform at, Color color)
        {
            GameObject dust = Instantiate(Dust, at.position, Quaternion.identity);
            dust.GetComponent<Renderer>().material.color = color;
            Destroy(dust, EffectLifeTime);
            return dust;
        }
    }
}
