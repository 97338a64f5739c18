// Stands in for the EZ GUI framework: the root of an item in a scroll list.
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIObject
{
}
