using UnityEngine;

public class Bomb : MonoBehaviour
{
}
