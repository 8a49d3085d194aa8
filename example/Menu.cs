// The "MainMenu" and "MapEditor" scenes and their prefabs, built in code.
using UnityEngine;
using static Example.Scenes;

namespace Example
{
    public static class Menu
    {
        public static void Register()
        {
        }
    }
}
