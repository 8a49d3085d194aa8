/*
 * On start, logs an error entry and sets the saved config's input device to Xbox, which changes
 * the controls text that Localize substitutes.
 */
namespace Assets.Scripts.Managers
{
    using UnityEngine;

    public class UserEngagementManager : MonoBehaviour
    {
        // Use this for initialization
        void Start ()
        {
            Debug.LogError("test");
            Singleton<SaveGameManager>.Instance.SaveData.Config.InputDevice = InputDevice.Xbox.ToString();
        }
	
        void Update ()
        {
		
        }
    }
}
