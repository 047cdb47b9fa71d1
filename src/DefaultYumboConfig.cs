/*
 * Builds the default controller mappings and writes them to a JSON file.
 * SetDefaultControllerConfig asks GetDefaultConfig for three patterns (JIS, Komatsu, Custom) for
 * each of PS4, PS3 and TAITO. It files each list under its controller id in the inherited
 * listDefaultController and saves the map with InteractiveJson to the path it is given.
 * GetDefaultConfig builds a fresh Pattern on each call from a block chosen by controller and
 * pattern id, adding fourteen Commands that each tie a CommandID to an input type and an input
 * label. Within a controller, Custom receives the same commands as Komatsu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inherits listDefaultController and the overridable SetDefaultControllerConfig from
/// DefaultConfig, and supplies the default mappings for each supported controller.
/// </summary>
public class DefaultYumboConfig : DefaultConfig
{

  /// <summary>
  /// Destination file for the controller JSON, taken from the argument of the most recent
  /// SetDefaultControllerConfig call.
  /// </summary>
  private string controllerPath;
  private string settingPath;
  
  public DefaultYumboConfig() {  }

  public override void SetDefaultControllerConfig(object param)
  {

    // The path comes from param.ToString(), so any object whose ToString yields the target path
    // works, and a null param throws here before anything is written.
    controllerPath = param.ToString();
    // The PlayerPrefs flag is set to 1 before the mappings are built and saved, so it is already
    // set if a later step throws.
    PlayerPrefs.SetInt("SetDefaultControllerConfig", 1);
    

    // Each controller list holds three patterns in the fixed order JIS, Komatsu, Custom. Only JIS
    // is passed true for isActive, so index 0 is the active pattern in every list written here.
    List<Pattern> ps4 = new List<Pattern>();
    ps4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.JIS, true));
    ps4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.Komatsu, false));
    ps4.Add(GetDefaultConfig(ControllerID.PS4, PatternLayerID.Custom, false));

    // The PS3 list has the same shape. Its Komatsu and Custom entries differ from its JIS entry
    // only in which of axes 1 and 2 drive rotation and which drive the small arm.
    List<Pattern> ps3 = new List<Pattern>();
    ps3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.JIS, true));
    ps3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.Komatsu, false));
    ps3.Add(GetDefaultConfig(ControllerID.PS3, PatternLayerID.Custom, false));

    // TAITO keeps the same three-pattern order and shares PS3's grapple, shovel, big-arm and
    // rotation axes, but it drives the left wheels from axis 6.
    List<Pattern> taito = new List<Pattern>();
    taito.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.JIS, true));
    taito.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Komatsu, false));
    taito.Add(GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Custom, false));

    // The map ends up with four keys: one for each physical controller, plus Custom.
    listDefaultController.Add(ControllerID.PS4, ps4);
    listDefaultController.Add(ControllerID.PS3, ps3);
    listDefaultController.Add(ControllerID.TAITO, taito);
    // Custom gets no patterns of its own. It is handed the ps4 list object itself, so until the
    // data is reloaded, a change made to the list through either key shows under both.
    listDefaultController.Add(ControllerID.Custom, ps4);

    // The complete map is persisted in a single write to controllerPath, after all four controller
    // entries have been added.
    InteractiveJson.SaveJson(listDefaultController, controllerPath);

  }

  /// <summary>
  /// The bool is copied to isActive unchanged, and the command list depends on both ids. A
  /// controller other than PS4, PS3 or TAITO, or a pattern other than JIS, Komatsu or Custom, falls
  /// through every branch. That returns a Pattern carrying the given ids with no commands added by
  /// this method.
  /// </summary>
  public Pattern GetDefaultConfig(ControllerID _controllerID, PatternLayerID _patternID, bool _isActive)
  {
    // Add is called directly on pattern.listCommand below, so that list has to exist as soon as a
    // Pattern is constructed.
    Pattern pattern = new Pattern();
    pattern.isActive = _isActive;
    pattern.patternID = _patternID;

    // Selection is two-level: first by controller, then by pattern id. Komatsu and Custom always
    // share one block inside each controller.
    if (_controllerID == ControllerID.PS4)
    {
      // Every filled block adds the same fourteen CommandIDs in three groups: four drive-wheel
      // commands; six grapple, shovel and big-arm commands; then four rotation and small-arm
      // commands. The last constructor argument is true for the first ten and false for the last
      // four.
      if (_patternID == PatternLayerID.JIS)
      {
        // In PS4 JIS all four wheel commands come from buttons: left back on 4, left front on 3,
        // right back on 5, right front on 14.
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));

        // Each opposing pair shares one axis number and splits it by sign. Here the grapple pair
        // uses axis 7, the shovel pair axis 14 and the big-arm pair axis 15.
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 7 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 7 negative", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 14 positive", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 14 negative", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 15 positive", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 15 negative", true));

        // Rotation sits on axis 1 and the small arm on axis 2. The PS4 Komatsu block below swaps
        // these two axes.
        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 2 negative", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 2 positive", false));
      }
      else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
      {
        // Komatsu and Custom share this block, so editing it changes both PS4 defaults. The front
        // wheels stay on buttons 4 and 5, while the back-wheel labels name axes 13 and 12.
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Axis 13 positive", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Axis 12 negative", true));

        // Compared with PS4 JIS, every remaining pair moves: the grapple to axis 6, the shovel to
        // axis 3 and the big arm to axis 4.
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 6 negative", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 6 positive", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 3 positive", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 3 negative", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));

        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 1 negative", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 1 positive", false));
      }
    }
    else if (_controllerID == ControllerID.PS3)
    {
      // PS3 JIS keeps the PS4 JIS wheel buttons, but it takes the grapple from axis 5, the shovel
      // from axis 3 and the big arm from axis 4.
      if (_patternID == PatternLayerID.JIS)
      {
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));

        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));

        // Rotation on axis 1 and the small arm on axis 2 is the only part that differs from the
        // PS3 Komatsu block.
        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 2 negative", false));

      }
      else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
      {
        // The first ten commands here match PS3 JIS entry for entry; only the last four differ.
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));

        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));

        // Axes 1 and 2 trade roles with PS3 JIS: rotation now reads axis 2 and the small arm axis
        // 1, each keeping the sign it had there.
        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
      }
    }
    else if (_controllerID == ControllerID.TAITO)
    {
      // TAITO's wheel commands mix input types: the left pair shares axis 6, split by sign, while
      // the right pair uses buttons 17 and 15.
      if (_patternID == PatternLayerID.JIS)
      {
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));

        // From the grapple onward, TAITO JIS matches PS3 JIS entry for entry.
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));

        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
      }
      else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
      {
        // TAITO Komatsu equals TAITO JIS except for the rotation and small-arm axes, in the same
        // way as the PS3 pair.
        pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
        pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
        pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));

        pattern.listCommand.Add(new Command(CommandID.RotateGrappleFollowClockwise, ControllerButtonType.AxisPositive, "Axis 5 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RotateGrappleCounterClockwise, ControllerButtonType.AxisNegative, "Axis 5 negative", true));
        pattern.listCommand.Add(new Command(CommandID.OpenShovel, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
        pattern.listCommand.Add(new Command(CommandID.CloseShovel, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
        pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
        pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));

        pattern.listCommand.Add(new Command(CommandID.RotateLeft, ControllerButtonType.AxisNegative, "Axis 2 negative", false));
        pattern.listCommand.Add(new Command(CommandID.RotateRight, ControllerButtonType.AxisPositive, "Axis 2 positive", false));
        pattern.listCommand.Add(new Command(CommandID.CloseSmallArm, ControllerButtonType.AxisPositive, "Axis 1 positive", false));
        pattern.listCommand.Add(new Command(CommandID.OpenSmallArm, ControllerButtonType.AxisNegative, "Axis 1 negative", false));
      }

    }

    // Every path reaches this line, including the unmatched ones, so the method never returns
    // null.
    return pattern;
  }
}
