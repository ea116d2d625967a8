using UnityEngine;
using System.Collections;

/// <summary>
/// Detail screen of the exploration; character boxes on it open the character card.
/// </summary>
public class MS_Explore2DetailClass : MonoBehaviour {
}
