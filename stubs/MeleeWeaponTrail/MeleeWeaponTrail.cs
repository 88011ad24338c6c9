// Stand-in for the MeleeWeaponTrail effect (a renderer): keeps whether the trail emits.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit;
}
