/*
 * On devices other than handhelds, each frame reselects this button whenever nothing is selected,
 * so keyboard or controller navigation keeps a focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MainMenu
{
	public class DefaultSelected : MonoBehaviour
	{
		// Update is called once per frame
		void Update()
		{

			if (SystemInfo.deviceType != DeviceType.Handheld &&
			EventSystem.current.currentSelectedGameObject == null)
			{
				GetComponent<Button>().Select();
			}
		}
	}
}
