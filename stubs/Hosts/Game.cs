// Stand-in for the game's own item types, whose assembly is never served: only the fields that the
// plug-in reads and writes. The game marks its plain data [Serializable], which is what the engine
// stand-in copies deeply when a prefab is cloned.
using System;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    [Serializable]
    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        [Serializable]
        public class SharedData
        {
            public Sprite[] m_icons = new Sprite[0];
            public int m_maxQuality = 1;
            public HitData.DamageTypes m_damages;
            public HitData.DamageTypes m_damagesPerLevel;
            public Attack m_attack = new Attack();
            public Attack m_secondaryAttack = new Attack();
            public GameObject m_spawnOnHit;
            public GameObject m_spawnOnHitTerrain;
        }
    }
}

public class HitData
{
    [Serializable]
    public struct DamageTypes
    {
        public float m_damage;
        public float m_blunt;
        public float m_slash;
        public float m_pierce;
        public float m_chop;
        public float m_pickaxe;
        public float m_fire;
        public float m_frost;
        public float m_lightning;
        public float m_poison;
        public float m_spirit;
    }
}

[Serializable]
public class Attack
{
    public GameObject m_attackProjectile;
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_hitTerrainEffect = new EffectList();
    public EffectList m_startEffect = new EffectList();
    public EffectList m_triggerEffect = new EffectList();
    public EffectList m_trailStartEffect = new EffectList();
    public EffectList m_burstEffect = new EffectList();
}

/// <summary>
/// Left without [Serializable] so that a cloned prefab shares its effect lists with the original.
/// </summary>
public class EffectList
{
}
