/*
 * Holds the tool prefab that ToolBar instantiates when this button is selected.
 */
using UnityEngine;

namespace Assets.Scripts.MapEditor.Tools
{
    public class ToolBarButton : MonoBehaviour
    {
        public GameObject Tool;
    }
}
