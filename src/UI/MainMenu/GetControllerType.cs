/*
 * Each frame, infers the input device from the last key pressed and stores it in the config. Any
 * key pressed anywhere will be caught by this, since every KeyCode is checked.
 */
using System;
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu
{
	public class GetControllerType : MonoBehaviour
	{
		void Update()
		{
			foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
			{
				if (Input.GetKeyDown(key))
				{
					// Only joystick key codes lead to a controller check; any other key means
					// keyboard.
					if (key.ToString().StartsWith("Joystick"))
					{
						var joystickNames = Input.GetJoystickNames();
						if (joystickNames.Length == 0)
						{
							SetInputDevice(InputDevice.Keyboard);
						}
						else
						{
							var name = joystickNames[0];
							// Only the length of the first joystick name is used: 19 characters
							// gives PS4, 33 gives Xbox, and any other length falls back to
							// Keyboard.
							if (name.Length == 19)
							{
								SetInputDevice(InputDevice.PS4);
							}
							else if (name.Length == 33)
							{
								SetInputDevice(InputDevice.Xbox);
							}
							else
							{
								SetInputDevice(InputDevice.Keyboard);
							}
						}
					}
					else
					{
						// If several keys go down in the same frame, the last one in enum order
						// decides the device.
						SetInputDevice(InputDevice.Keyboard);
					}
				}
			}
		}

		private void SetInputDevice(InputDevice device)
		{
			// Saves only when the device actually changes, so repeated presses do not write the
			// save each frame.
			if (Singleton<SaveGameManager>.Instance != null && Singleton<SaveGameManager>.Instance.SaveData != null &&
			    device.ToString() != Singleton<SaveGameManager>.Instance.SaveData.Config.InputDevice)
			{
				Singleton<SaveGameManager>.Instance.SaveData.Config.InputDevice = device.ToString();
				Singleton<SaveGameManager>.Instance.Save();
			}
		}
	}
}
