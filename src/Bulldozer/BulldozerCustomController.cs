/*
 * Builds the default button and axis bindings for each supported controller and saves them as one
 * map. SetDefaultControllerConfig calls GetDefaultConfig once for each pair of controller and
 * pattern (JIS, Komatsu, Custom), groups the results per controller, and passes the map to
 * InteractiveJson.SaveJson with path. GetDefaultConfig is a fixed lookup table. It creates a fresh
 * Pattern and fills its command list from the controller and pattern it is given. The JIS pattern
 * is the only one created active, so each controller starts with JIS selected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bulldozer
{

	public class BulldozerCustomController : CustomControllerConfig
	{
		public string controllerFileName; // Inspectorに表示することでデバッグしやすくする

		/// <summary>
		/// Returns the serialized field, so the file name comes from whatever is assigned to this
		/// component in the Inspector.
		/// </summary>
		public override string ControllerFileName
		{
			get { return controllerFileName; }
		}

		// controllerの初期パターンを定義する関数(PS4など)
		public override void SetDefaultControllerConfig()
		{
			// Records in PlayerPrefs that defaults were written, setting the key to 1 on every
			// call, before the map is built and saved.
			PlayerPrefs.SetInt("SetDefaultControllerConfig", 1);

			// PS4の各パターン
			List<Pattern> listPs4Pattern = new List<Pattern>()
		{
				// JISパターン
				GetDefaultConfig(ControllerID.PS4, PatternLayerID.JIS, true),

				// Komatsuパターン
				GetDefaultConfig(ControllerID.PS4, PatternLayerID.Komatsu, false),

				// Customパターン
				GetDefaultConfig(ControllerID.PS4, PatternLayerID.Custom, false),
			};

			// PS3の各パターン
			List<Pattern> listPs3Pattern = new List<Pattern>
			{
				// JISパターン
				GetDefaultConfig(ControllerID.PS3, PatternLayerID.JIS, true),

				// Komatsuパターン
				GetDefaultConfig(ControllerID.PS3, PatternLayerID.Komatsu, false),

				// Customパターン
				GetDefaultConfig(ControllerID.PS3, PatternLayerID.Custom, false),
			};

			// TAITOの各パターン
			List<Pattern> listTaitoPattern = new List<Pattern>()
			{
				// JISパターン
				GetDefaultConfig(ControllerID.TAITO, PatternLayerID.JIS, true),

				// Komatsuパターン
				GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Komatsu, false),

				// Customパターン
				GetDefaultConfig(ControllerID.TAITO, PatternLayerID.Custom, false),
			};


			// Holds four keys. ControllerID.Custom is given the same list object as PS4, so its
			// saved entry contains PS4's three patterns. Adding a key twice to this Dictionary
			// would throw, so each ControllerID may appear only once.
			Dictionary<ControllerID, List<Pattern>> dictController = new Dictionary<ControllerID, List<Pattern>>();
			dictController.Add(ControllerID.PS4, listPs4Pattern);
			dictController.Add(ControllerID.PS3, listPs3Pattern);
			dictController.Add(ControllerID.TAITO, listTaitoPattern);
			dictController.Add(ControllerID.Custom, listPs4Pattern);
			InteractiveJson.SaveJson<Dictionary<ControllerID, List<Pattern>>>(dictController, path);
		}

		// controllerIDとpattenを引数に初期設定を取得する
		public override Pattern GetDefaultConfig(ControllerID _controllerID, PatternLayerID _patternID, bool _isActive)
		{
			// Each call returns a new Pattern, so the patterns in the saved map never share
			// command lists with each other.
			Pattern pattern = new Pattern();
			pattern.isActive = _isActive;
			pattern.patternID = _patternID;

			// PS4
			if (_controllerID == ControllerID.PS4)
			{
				// JISパターン
				if (_patternID == PatternLayerID.JIS)
				{
					// PS4 JIS puts the left tread on buttons 4 (back) and 3 (front), the right
					// tread on buttons 5 (back) and 14 (front), the arm on axis 14, and the big
					// arm on axis 15.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 14 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 14 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 15 positive", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 15 negative", true));
				}
				// Komatsuパターン
				else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
				{
					// Komatsu and Custom share this branch, so a default Custom pattern gets
					// exactly the Komatsu bindings. Here the back tread commands are read from
					// axes 13 and 12 instead of buttons.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Axis 13 positive", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Axis 12 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 3 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 3 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
				}
			}
			// PS3
			else if (_controllerID == ControllerID.PS3)
			{

				// JISパターン
				if (_patternID == PatternLayerID.JIS)
				{
					// PS3 JIS uses the same tread buttons as PS4 JIS, but reads arm rotation and
					// big-arm lift from axes 3 and 4.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
				}
				// Komatsuパターン
				else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
				{
					// The PS3 Komatsu/Custom list is entry-for-entry the same as PS3 JIS above.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.Button, "Button 4 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.Button, "Button 3 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 5 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 14 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
				}
			}
			else if (_controllerID == ControllerID.TAITO)
			{
				// JISパターン
				if (_patternID == PatternLayerID.JIS)
				{
					// On TAITO the left tread reads both directions of axis 6 (positive for back,
					// negative for front), while the right tread uses buttons 17 and 15.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
				}
				else if (_patternID == PatternLayerID.Komatsu || _patternID == PatternLayerID.Custom)
				{
					// The TAITO Komatsu/Custom list matches TAITO JIS entry for entry.
					pattern.listCommand.Add(new Command(CommandID.DriveLeftBackWheel, ControllerButtonType.AxisPositive, "Axis 6 positive", true));
					pattern.listCommand.Add(new Command(CommandID.DriveLeftFrontWheel, ControllerButtonType.AxisNegative, "Axis 6 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightBackWheel, ControllerButtonType.Button, "Button 17 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.DriveRightFrontWheel, ControllerButtonType.Button, "Button 15 Pressed", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmLeft, ControllerButtonType.AxisNegative, "Axis 3 negative", true));
					pattern.listCommand.Add(new Command(CommandID.RotateArmRight, ControllerButtonType.AxisPositive, "Axis 3 positive", true));
					pattern.listCommand.Add(new Command(CommandID.RiseBigArm, ControllerButtonType.AxisNegative, "Axis 4 negative", true));
					pattern.listCommand.Add(new Command(CommandID.DownBigArm, ControllerButtonType.AxisPositive, "Axis 4 positive", true));
				}
			}
			// If the controller ID matches none of the three branches (for example
			// ControllerID.Custom), or the pattern ID matches no inner branch, no commands are
			// added. The pattern comes back with only isActive and patternID set.
			return pattern;
		}
	}
}
