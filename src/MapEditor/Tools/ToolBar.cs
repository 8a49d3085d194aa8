/*
 * Switches the map editor's active tool: SelectTool swaps the button sprites, destroys the
 * previous tool instance and instantiates the prefab held by the chosen button's ToolBarButton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.MapEditor.Tools
{
    public class ToolBar : MonoBehaviour
    {
        public Sprite ButtonSelected;
        public Sprite ButtonDeselected;
        public GameObject CurrentToolImage;
        public GameObject CurrentTool;

        public void SelectTool(string name)
        {
            if (CurrentToolImage != null)
            {
                CurrentToolImage.GetComponent<Image>().sprite = ButtonDeselected;
            }

            if (CurrentTool != null)
            {
                Destroy(CurrentTool.gameObject);
            }

            // Requires an active object named name + "Tool" with an Image; GameObject.Find only
            // sees active objects.
            CurrentToolImage = GameObject.Find(name + "Tool");
            CurrentToolImage.GetComponent<Image>().sprite = ButtonSelected;

            var button = CurrentToolImage.GetComponentInChildren<ToolBarButton>();
            if (button != null)
            {
                // Buttons without a tool prefab only change the highlight.
                if (button.Tool != null)
                {
                    CurrentTool = Instantiate(button.Tool);
                }
            }
        }
    }
}
