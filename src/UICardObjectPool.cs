/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using static M2Web_Card;

public class UICardObjectPool : MonoBehaviour {

}
