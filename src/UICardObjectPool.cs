using UnityEngine;
using FlatBuffers;
using M2Web_Card;

public class UICardObjectPool : MonoBehaviour {

}
