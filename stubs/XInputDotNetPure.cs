// Stand-in for the XInputDotNetPure game-pad library (a device): keeps the last vibration set and
// tells the host.
using System;

namespace XInputDotNetPure
{
    public static class GamePad
    {
        public static event Action<int, float, float> VibrationSet;
        public static float LeftMotor, RightMotor;

        public static void SetVibration(int playerIndex, float leftMotor, float rightMotor)
        {
            LeftMotor = leftMotor;
            RightMotor = rightMotor;
            VibrationSet?.Invoke(playerIndex, leftMotor, rightMotor);
        }
    }
}
