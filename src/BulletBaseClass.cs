/*
 * Hit data for bullets: source id, damage and splash radius.
 */
using UnityEngine;

public class BulletBaseClass : MonoBehaviour
{
    [HideInInspector] public int id;
    [HideInInspector] public float damage;
    [HideInInspector] public float radiusAoe;
}
