/*
 * Default input bindings, kept as parallel tables of sixteen slots for XNA gamepad buttons, the
 * left thumbstick, DI device controls and keyboard keys, with separate gameplay and menu sets. A
 * slot index means the same action in every table: slots 0–3 are Up, Down, Left and Right
 * everywhere, and slot 4 is Space on the keyboard, A on the gamepad and DI button 1. Unused slots
 * hold a None entry, so every table keeps the same length. The arrays are public static fields, so
 * a write into an element is seen by every later reader.
 */
using Microsoft.Xna.Framework.Input;

namespace InputFunctions {
	/// <summary>
	/// Every table has exactly sixteen entries, and slots line up only by position, so an action
	/// added to one table needs an entry at the same index in the others.
	/// </summary>
	public static class DefaultConfigs {
		/// <summary>
		/// Each ButtonConfig fills only the argument matching its ButtonType (button, stick, D-pad
		/// direction or trigger) and passes null for the rest. Slots 7 and 8 are the left and right
		/// triggers, lining up with W and E on the keyboard; slots 12–14, which the keyboard binds
		/// to 1, 2 and 3, have no gamepad binding.
		/// </summary>
		public static ButtonConfig[] defaultGamepad = { new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Up, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Down, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Left, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Right, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.A, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.X, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.Y, null, null, null),
														new ButtonConfig(ButtonType.Trigger, null, null, null, TriggerEnum.Left),
														new ButtonConfig(ButtonType.Trigger, null, null, null, TriggerEnum.Right),
														new ButtonConfig(ButtonType.Button, ButtonEnum.B, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.LeftShoulder, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.RightShoulder, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null)};

		/// <summary>
		/// D-pad in slots 0–3, then A, B and Start in slots 4–6, matching Enter and the two Escape
		/// slots of defaultMenuKeyboard; slots 7–15 are None.
		/// </summary>
		public static ButtonConfig[] defaultMenuGamepad = { new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Up, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Down, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Left, null),
														new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Right, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.A, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.B, null, null, null),
														new ButtonConfig(ButtonType.Button, ButtonEnum.Start, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null),
														new ButtonConfig(ButtonType.None, null, null, null, null)};

		/// <summary>
		/// Left thumbstick as directions only: Up is positive Y, Down negative Y, Left negative X
		/// and Right positive X. Every slot after 3 is None.
		/// </summary>
		public static ButtonConfig[] gamepadStick = { new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.Y, StickDirection.Positive), null, null),
													  new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.Y, StickDirection.Negative), null, null),
													  new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.X, StickDirection.Negative), null, null),
													  new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.X, StickDirection.Positive), null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null),
													  new ButtonConfig(ButtonType.None, null, null, null, null) };

		/// <summary>
		/// Same slot order as defaultGamepad. The direction slots all read POV 0 with different
		/// DPadDirection values. For Button entries the integer is the button number: A's slot uses
		/// 1, X's 3, Y's 2, B's 0, and the shoulder slots 5 and 4. The trigger slots read axes 2
		/// and 3 as SliderLeft and SliderRight in the positive direction; None entries pass 0 as
		/// filler.
		/// </summary>
		public static DIButtonConfig[] defaultDIGamepad = { new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Up),
															new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Down),
															new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Left),
															new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Right),
															new DIButtonConfig(DIButtonType.Button, 1, null, null, null),
															new DIButtonConfig(DIButtonType.Button, 3, null, null, null),
															new DIButtonConfig(DIButtonType.Button, 2, null, null, null),
															new DIButtonConfig(DIButtonType.Axis, 2, DIDefaultAxis.SliderLeft, StickDirection.Positive, null),
															new DIButtonConfig(DIButtonType.Axis, 3, DIDefaultAxis.SliderRight, StickDirection.Positive, null),
															new DIButtonConfig(DIButtonType.Button, 0, null, null, null),
															new DIButtonConfig(DIButtonType.Button, 5, null, null, null),
															new DIButtonConfig(DIButtonType.Button, 4, null, null, null),
															new DIButtonConfig(DIButtonType.None, 0, null, null, null),
															new DIButtonConfig(DIButtonType.None, 0, null, null, null),
															new DIButtonConfig(DIButtonType.None, 0, null, null, null),
															new DIButtonConfig(DIButtonType.None, 0, null, null, null)
														  };

		/// <summary>
		/// Y is axis 1 and X is axis 0. Unlike gamepadStick, Up takes negative Y and Down positive
		/// Y, so the sign convention differs between the two stick tables and cannot be copied
		/// across unchanged.
		/// </summary>
		public static DIButtonConfig[] defaultDIGamepadStick = { new DIButtonConfig(DIButtonType.Axis, 1, DIDefaultAxis.Y, StickDirection.Negative, null),
																 new DIButtonConfig(DIButtonType.Axis, 1, DIDefaultAxis.Y, StickDirection.Positive, null),
																 new DIButtonConfig(DIButtonType.Axis, 0, DIDefaultAxis.X, StickDirection.Negative, null),
																 new DIButtonConfig(DIButtonType.Axis, 0, DIDefaultAxis.X, StickDirection.Positive, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																 new DIButtonConfig(DIButtonType.None, 0, null, null, null) };

		/// <summary>
		/// POV 0 gives the four directions, and buttons 0, 1 and 7 fill the slots that
		/// defaultMenuGamepad gives to A, B and Start. This differs from defaultDIGamepad, where
		/// A's slot uses button 1, so the gameplay and menu DI tables do not share a numbering.
		/// </summary>
		public static DIButtonConfig[] defaultDIMenuGamepad = { new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Up),
																new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Down),
																new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Left),
																new DIButtonConfig(DIButtonType.SwitchPOV, 0, null, null, DPadDirection.Right),
																new DIButtonConfig(DIButtonType.Button, 0, null, null, null),
																new DIButtonConfig(DIButtonType.Button, 1, null, null, null),
																new DIButtonConfig(DIButtonType.Button, 7, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null),
																new DIButtonConfig(DIButtonType.None, 0, null, null, null)};

		/// <summary>
		/// Arrows fill slots 0–3, then Space, D, S, W, E, A, LeftShift and LeftControl fill slots
		/// 4–11 in gamepad order. The number-row keys 1, 2 and 3 fill slots 12–14, which no gamepad
		/// table binds, and slot 15 is Keys.None.
		/// </summary>
		public static Keys[] defaultKeyboard = { Keys.Up,
												 Keys.Down,
												 Keys.Left,
												 Keys.Right,
												 Keys.Space,
												 Keys.D,
												 Keys.S,
												 Keys.W,
												 Keys.E,
												 Keys.A,
												 Keys.LeftShift,
												 Keys.LeftControl,
												 Keys.D1,
												 Keys.D2,
												 Keys.D3,
												 Keys.None };

		/// <summary>
		/// Escape is bound to both slot 5 and slot 6, matching B and Start on the menu gamepad, so
		/// one key covers two slots. Slots 7–15 are Keys.None.
		/// </summary>
		public static Keys[] defaultMenuKeyboard = { Keys.Up,
													 Keys.Down,
													 Keys.Left,
													 Keys.Right,
													 Keys.Enter,
													 Keys.Escape,
													 Keys.Escape,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None,
													 Keys.None };
	}
}
