// Stands in for the EZ GUI framework: the object that dispatches input to controls (here the host's part).
using UnityEngine;

public class UIManager : MonoBehaviour
{
}
