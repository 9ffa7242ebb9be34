/*
 * Sets the sibling Rigidbody2D's center of mass once at Start from the inspector value, dropping
 * its z component.
 */
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using UnityEngine;

#pragma warning disable 0649
namespace DradeRex.Scripts.ru.alvivex.core.Utils.Physics
{
	public class CenterOfMassHelper2D : MonoBehaviour
	{
		public Vector3 CenterOfMass;

		private void Start()
		{
			GetComponent<Rigidbody2D>().centerOfMass = CenterOfMass;
		}
	}
}
