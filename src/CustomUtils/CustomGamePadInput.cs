/*
 * Answers whether a Command's control is held this frame by turning its text key code into a Unity
 * input query. IsPress chooses the query from the command's buttonType. Button commands go through
 * ConvertButtonJoystick to a joystick-1 KeyCode read with Input.GetKey. Axis commands go through
 * ConvertAxis to an Input Manager axis name read with Input.GetAxis and tested for sign. Both
 * converters are plain string switches that keep no state, so calls can come in any order and as
 * often as needed, e.g. every frame.
 */
using UnityEngine;
using DG.Tweening;

namespace CustomUtils
{
    public static class CustomGamePadInput
    {
        /// <summary>
        /// Returns true only when the control is held in the direction the command expects.
        /// Example: buttonType AxisNegative with key code "Axis 2 negative" reads
        /// Input.GetAxis("Axis 2"); a reading of -0.4 gives true, while 0 or 0.3 give false.
        /// </summary>
        public static bool IsPress (Command command)
        {
            // Direction comes from buttonType alone, because ConvertAxis drops the positive or
            // negative suffix; AxisNegative paired with "Axis 3 positive" still tests for a value
            // below zero.
            if (command.buttonType == ControllerButtonType.Button)
                return Input.GetKey(ConvertButtonJoystick(command.buttonKeyCode));
            else if (command.buttonType == ControllerButtonType.AxisNegative)
            {
                // The test is strictly against zero with no threshold, so any nonzero reading in
                // this direction counts as pressed.
                if (Input.GetAxis(ConvertAxis(command.buttonKeyCode)) < 0)
                    return true;
                else
                    return false;
            }
            else if (command.buttonType == ControllerButtonType.AxisPositive)
            {
                // Mirror of the negative branch: any reading above zero counts.
                if (Input.GetAxis(ConvertAxis(command.buttonKeyCode)) > 0)
                    return true;
                else
                    return false;
            }

            // Reached only for a buttonType other than the three handled, which is never reported
            // as pressed.
            return false;
        }
        /// <summary>
        /// Strips the direction suffix from "Axis N positive" or "Axis N negative" for N from 1 to
        /// 28, leaving the name "Axis N" that Input.GetAxis reads.
        /// </summary>
        private static string ConvertAxis(string axisCode)
        {
            // Matching is exact and case-sensitive, so "Axis 1 Positive" or a spelling with a
            // double space matches no case.
            switch (axisCode)
            {
                // Both directions map to the same name, so the positive and negative commands of
                // one axis read the same value and differ only in the sign test in IsPress.
                case "Axis 1 positive":
                    axisCode = "Axis 1";
                    break;
                case "Axis 1 negative":
                    axisCode = "Axis 1";
                    break;
                case "Axis 2 positive":
                    axisCode = "Axis 2";
                    break;
                case "Axis 2 negative":
                    axisCode = "Axis 2";
                    break;
                case "Axis 3 positive":
                    axisCode = "Axis 3";
                    break;
                case "Axis 3 negative":
                    axisCode = "Axis 3";
                    break;
                case "Axis 4 positive":
                    axisCode = "Axis 4";
                    break;
                case "Axis 4 negative":
                    axisCode = "Axis 4";
                    break;
                case "Axis 5 positive":
                    axisCode = "Axis 5";
                    break;
                case "Axis 5 negative":
                    axisCode = "Axis 5";
                    break;
                case "Axis 6 positive":
                    axisCode = "Axis 6";
                    break;
                case "Axis 6 negative":
                    axisCode = "Axis 6";
                    break;
                case "Axis 7 positive":
                    axisCode = "Axis 7";
                    break;
                case "Axis 7 negative":
                    axisCode = "Axis 7";
                    break;
                case "Axis 8 positive":
                    axisCode = "Axis 8";
                    break;
                case "Axis 8 negative":
                    axisCode = "Axis 8";
                    break;
                case "Axis 9 positive":
                    axisCode = "Axis 9";
                    break;
                case "Axis 9 negative":
                    axisCode = "Axis 9";
                    break;
                case "Axis 10 positive":
                    axisCode = "Axis 10";
                    break;
                case "Axis 10 negative":
                    axisCode = "Axis 10";
                    break;
                case "Axis 11 positive":
                    axisCode = "Axis 11";
                    break;
                case "Axis 11 negative":
                    axisCode = "Axis 11";
                    break;
                case "Axis 12 positive":
                    axisCode = "Axis 12";
                    break;
                case "Axis 12 negative":
                    axisCode = "Axis 12";
                    break;
                case "Axis 13 positive":
                    axisCode = "Axis 13";
                    break;
                case "Axis 13 negative":
                    axisCode = "Axis 13";
                    break;
                case "Axis 14 positive":
                    axisCode = "Axis 14";
                    break;
                case "Axis 14 negative":
                    axisCode = "Axis 14";
                    break;
                case "Axis 15 positive":
                    axisCode = "Axis 15";
                    break;
                case "Axis 15 negative":
                    axisCode = "Axis 15";
                    break;
                case "Axis 16 positive":
                    axisCode = "Axis 16";
                    break;
                case "Axis 16 negative":
                    // Every case follows the same pattern; a new axis needs both its positive and
                    // negative spellings, since a missing one falls through unchanged.
                    axisCode = "Axis 16";
                    break;
                case "Axis 17 positive":
                    axisCode = "Axis 17";
                    break;
                case "Axis 17 negative":
                    axisCode = "Axis 17";
                    break;
                case "Axis 18 positive":
                    axisCode = "Axis 18";
                    break;
                case "Axis 18 negative":
                    axisCode = "Axis 18";
                    break;
                case "Axis 19 positive":
                    axisCode = "Axis 19";
                    break;
                case "Axis 19 negative":
                    axisCode = "Axis 19";
                    break;
                case "Axis 20 positive":
                    axisCode = "Axis 20";
                    break;
                case "Axis 20 negative":
                    axisCode = "Axis 20";
                    break;
                case "Axis 21 positive":
                    axisCode = "Axis 21";
                    break;
                case "Axis 21 negative":
                    axisCode = "Axis 21";
                    break;
                case "Axis 22 positive":
                    axisCode = "Axis 22";
                    break;
                case "Axis 22 negative":
                    axisCode = "Axis 22";
                    break;
                case "Axis 23 positive":
                    axisCode = "Axis 23";
                    break;
                case "Axis 23 negative":
                    axisCode = "Axis 23";
                    break;
                case "Axis 24 positive":
                    axisCode = "Axis 24";
                    break;
                case "Axis 24 negative":
                    axisCode = "Axis 24";
                    break;
                case "Axis 25 positive":
                    axisCode = "Axis 25";
                    break;
                case "Axis 25 negative":
                    axisCode = "Axis 25";
                    break;
                case "Axis 26 positive":
                    axisCode = "Axis 26";
                    break;
                case "Axis 26 negative":
                    axisCode = "Axis 26";
                    break;
                case "Axis 27 positive":
                    axisCode = "Axis 27";
                    break;
                case "Axis 27 negative":
                    axisCode = "Axis 27";
                    break;
                case "Axis 28 positive":
                    axisCode = "Axis 28";
                    break;
                case "Axis 28 negative":
                    axisCode = "Axis 28";
                    break;
            }
            // An unmatched string comes back as given, so it reaches Input.GetAxis as is and must
            // then itself be the name of an axis defined in the Input Manager.
            return axisCode;
        }
        /// <summary>
        /// Maps "Button N Pressed" for N from 0 to 19 to KeyCode.Joystick1ButtonN, which reads that
        /// button on the first joystick only, not on any other connected pad.
        /// </summary>
        private static KeyCode ConvertButtonJoystick(string keycode)
        {
            // Starts as KeyCode.None, so any string without a case, such as "Button 20 Pressed" or
            // "button 0 pressed", returns None.
            KeyCode key = KeyCode.None;
            switch (keycode)
            {
                // The number in the text is the same as in the KeyCode, e.g. "Button 3 Pressed"
                // gives Joystick1Button3.
                case "Button 0 Pressed":
                    key = KeyCode.Joystick1Button0;
                    break;
                case "Button 1 Pressed":
                    key = KeyCode.Joystick1Button1;
                    break;
                case "Button 2 Pressed":
                    key = KeyCode.Joystick1Button2;
                    break;
                case "Button 3 Pressed":
                    key = KeyCode.Joystick1Button3;
                    break;
                case "Button 4 Pressed":
                    key = KeyCode.Joystick1Button4;
                    break;
                case "Button 5 Pressed":
                    key = KeyCode.Joystick1Button5;
                    break;
                case "Button 6 Pressed":
                    key = KeyCode.Joystick1Button6;
                    break;
                case "Button 7 Pressed":
                    key = KeyCode.Joystick1Button7;
                    break;
                case "Button 8 Pressed":
                    key = KeyCode.Joystick1Button8;
                    break;
                case "Button 9 Pressed":
                    key = KeyCode.Joystick1Button9;
                    break;
                case "Button 10 Pressed":
                    key = KeyCode.Joystick1Button10;
                    break;
                case "Button 11 Pressed":
                    key = KeyCode.Joystick1Button11;
                    break;
                case "Button 12 Pressed":
                    key = KeyCode.Joystick1Button12;
                    break;
                case "Button 13 Pressed":
                    key = KeyCode.Joystick1Button13;
                    break;
                case "Button 14 Pressed":
                    key = KeyCode.Joystick1Button14;
                    break;
                case "Button 15 Pressed":
                    key = KeyCode.Joystick1Button15;
                    break;
                case "Button 16 Pressed":
                    key = KeyCode.Joystick1Button16;
                    break;
                case "Button 17 Pressed":
                    key = KeyCode.Joystick1Button17;
                    break;
                case "Button 18 Pressed":
                    key = KeyCode.Joystick1Button18;
                    break;
                case "Button 19 Pressed":
                    key = KeyCode.Joystick1Button19;
                    break;
            }
            // IsPress passes this straight to Input.GetKey, including KeyCode.None for unmatched
            // text.
            return key;
        }


    }

}
