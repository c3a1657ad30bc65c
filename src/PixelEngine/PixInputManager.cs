using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace PixelEngine
{
	/// <summary>
	/// Manages the current input state. Provides methods to query the
	/// current state using input mappings defined here or in the PixGame.
	/// </summary>
	public class PixInputManager
	{
		#region Statics
		/// <summary>
		/// If true the player is assumed to want to use the controller even if it was
		/// booted with keyboard and mouse. A popup will appear if the controller is
		/// disconnected.
		/// </summary>
		public static bool RequireController { get; set; }
		#endregion

		/// <summary>
		/// The number of active touches.
		/// </summary>
		public int TouchCount { get; private set; }
		float repeatDelay;
		Dictionary<string, bool> pressed = new Dictionary<string, bool>();
		Dictionary<string, bool> lastPressed = new Dictionary<string, bool>();
		bool pressedCleared = false;

		Dictionary<Buttons, PixImage> buttonImages = new Dictionary<Buttons, PixImage>();
			
		Dictionary<string, List<IInputMapping>> inputMappings = new Dictionary<string, List<IInputMapping>>();
		Dictionary<string, List<IInputAxis>> inputAxes = new Dictionary<string, List<IInputAxis>>();
			
		Dictionary<object, string> clickRequests = new Dictionary<object, string>();

		Dictionary<int, PixTouchStatus> touchStatus = new Dictionary<int, PixTouchStatus>();
		List<int> touchIDs = new List<int>();

		float secondsSinceLastTap;
		Vector2 lastTapPosition;
		bool haveCheckedController;

		MouseState mouseState;
		GamePadManager gamePadManager;
		PlayerIndex controllingPlayer;
		bool haveControllingPlayer;
		KeyPressManager keyPressManager;
		MouseClickManager mouseClickManager;
		bool useControllerAsPrimaryInput;
		bool rumbleEnabled = true;

		/// <summary>
		/// The manager for the active gamepad.
		/// </summary>
		public GamePadManager GamePadManager
		{
			get { return gamePadManager; }
		}

		/// <summary>
		/// Indicates whether a controlling player has been assigned.
		/// </summary>
		public bool HaveControllingPlayer
		{
			get { return haveControllingPlayer; }
		}

		/// <summary>
		/// The player controlling the game.
		/// </summary>
		public PlayerIndex ControllingPlayer
		{
			get { return controllingPlayer; }
		}

		/// <summary>
		/// The manager for keyboard input.
		/// </summary>
		public KeyPressManager KeyPressManager
		{
			get { return keyPressManager; }
		}

		/// <summary>
		/// The manager for mouse input.
		/// </summary>
		public MouseClickManager MouseClickManager
		{
			get { return mouseClickManager; }
		}

		/// <summary>
		/// Whether controller vibration is enabled.
		/// </summary>
		public bool RumbleEnabled
		{
			get { return rumbleEnabled; }
			set
			{
				rumbleEnabled = value;
				// ForceFeedbackManager.Enabled is static, so this switch covers every gamepad
				// manager, including one swapped in by GetInitialInput.
				ForceFeedbackManager.Enabled = rumbleEnabled;
			}
		}

		/// <summary>
		/// The delay before a held input repeats.
		/// </summary>
		public float RepeatDelay
		{
			get { return repeatDelay; }
			set
			{
				repeatDelay = value;
				gamePadManager.RepeatDelay = value;
			}
		}

		public PixInputManager()
		{
			// Player one is used until GetInitialInput swaps in the player who pressed Start or A.
			gamePadManager = new GamePadManager(PlayerIndex.One);
			gamePadManager.RepeatDelay = 0;
			keyPressManager = new KeyPressManager();
			mouseClickManager = new MouseClickManager();
		}

		#region Setup
		/// <summary>
		/// Adds default input mappings for common actions.
		/// </summary>
		public void AddDefaultMappings()
		{
			AddDefaultMappings(true);
		}

		/// <summary>
		/// Adds default input mappings for common actions.
		/// </summary>
		/// <param name='dpadDoublesAsMove'>
		/// Whether the dpad should map to the same axes as the left stick, or to
		/// be used in buttons.
		/// </param>
		public void AddDefaultMappings(bool dpadDoublesAsMove)
		{
			AddAxis("MoveLeftRight", new GamePadAxis(EGamePad.Left, EGamePadAxis.LeftRight, dpadDoublesAsMove));
			AddAxis("MoveUpDown", new GamePadAxis(EGamePad.Left, EGamePadAxis.UpDown, dpadDoublesAsMove));
			AddAxis("LookLeftRight", new GamePadAxis(EGamePad.Right, EGamePadAxis.LeftRight, false));
			AddAxis("LookUpDown", new GamePadAxis(EGamePad.Right, EGamePadAxis.UpDown, false));
				
			AddAxis("LeftTrigger", new GamePadAxis(EGamePad.Left, EGamePadAxis.Trigger, false));
			AddAxis("RightTrigger", new GamePadAxis(EGamePad.Right, EGamePadAxis.Trigger, false));
				
			AddMapping("Interrupt", new ButtonMapping(Buttons.A, Buttons.Back, Buttons.Start));
			AddMapping("Escape", new ButtonMapping(Buttons.Start));
			AddMapping("Continue", new ButtonMapping(Buttons.A));
			AddMapping("ContinueOrBack", new ButtonMapping(Buttons.A, Buttons.B));
				
			AddMapping("MenuSelect", new ButtonMapping(Buttons.A));
			AddMapping("MenuBack", new ButtonMapping(Buttons.B));
				
			AddMapping("MenuNext", new ButtonMapping(Buttons.LeftThumbstickDown, Buttons.DPadDown));
			AddMapping("MenuPrevious", new ButtonMapping(Buttons.LeftThumbstickUp, Buttons.DPadUp));
				
			AddMapping("MenuRight", new ButtonMapping(Buttons.LeftThumbstickRight, Buttons.DPadRight));
			AddMapping("MenuLeft", new ButtonMapping(Buttons.LeftThumbstickLeft, Buttons.DPadLeft));
				
			AddMapping("MenuUp", new ButtonMapping(Buttons.LeftThumbstickUp, Buttons.DPadUp));
			AddMapping("MenuDown", new ButtonMapping(Buttons.LeftThumbstickDown, Buttons.DPadDown));
				
			AddMapping("MainButtonTop", new ButtonMapping(Buttons.Y));
			AddMapping("MainButtonLeft", new ButtonMapping(Buttons.X));
			AddMapping("MainButtonRight", new ButtonMapping(Buttons.B));
			AddMapping("MainButtonBottom", new ButtonMapping(Buttons.A));
				
			if (AppStore.HasMouse)
			{
				AddMapping("Left", new KeyMapping(PixInputKey.Left));
				AddMapping("Right", new KeyMapping(PixInputKey.Right));
				AddMapping("Up", new KeyMapping(PixInputKey.Up));
				AddMapping("Down", new KeyMapping(PixInputKey.Down));
					
				AddMapping("MenuSelect", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X));
					
				AddMapping("MenuNext", new KeyMapping(PixInputKey.Down));
				AddMapping("MenuPrevious", new KeyMapping(PixInputKey.Up));
					
				AddMapping("MenuRight", new KeyMapping(PixInputKey.Right));
				AddMapping("MenuLeft", new KeyMapping(PixInputKey.Left));
					
				AddMapping("MenuUp", new KeyMapping(PixInputKey.Up));
				AddMapping("MenuDown", new KeyMapping(PixInputKey.Down));
					
				AddMapping("MenuBack", new KeyMapping(PixInputKey.Back, PixInputKey.Escape));
					
				AddMapping("Interrupt", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X,
					PixInputKey.Escape));
				AddMapping("Escape", new KeyMapping(PixInputKey.Escape));
				AddMapping("Continue", new KeyMapping(PixInputKey.Enter, PixInputKey.X));
				AddMapping("ContinueOrBack", new KeyMapping(PixInputKey.Enter, PixInputKey.X, PixInputKey.Back,
					PixInputKey.Escape));
			}
				
			// Added after the gamepad axes, so GetAxis reaches these only while the stick reads
			// zero.
			AddAxis("MoveLeftRight", new InputAxis("Left", "Right"));
			AddAxis("MoveUpDown", new InputAxis("Down", "Up"));

			// Set up button images
			if (AppStore.StoreType == EAppStore.Ouya)
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonOuyaO"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonOuyaU"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonOuyaA"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonOuyaY"));
			}
			else if (AppStore.StoreType == EAppStore.AmazonBox)
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonAmazonA"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonAmazonX"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonAmazonB"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonAmazonY"));
			}
			else if (AppStore.StoreType == EAppStore.WiiU)
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonWiiUA"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonWiiUX"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonWiiUB"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonWiiUY"));
			}
			else if (AppStore.StoreType == EAppStore.N3DS)
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("Button3DSA"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("Button3DSX"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("Button3DSB"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("Button3DSY"));
			}
			else if (AppStore.StoreType == EAppStore.Vita)
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonCross"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonSquare"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonCircle"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonTriangle"));
			}
			else if (UseControllerAsPrimaryInput())
			{
				SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonA"));
				SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonX"));
				SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonB"));
				SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonY"));
			}
		}

		/// <summary>
		/// Adds a mapping with the given name.
		/// </summary>
		public void AddMapping(string name, IInputMapping mapping)
		{
			// Mappings under one name are alternatives: any one of them being down, pressed or
			// released answers for the name.
			if (!inputMappings.ContainsKey(name))
			{
				inputMappings[name] = new List<IInputMapping>();
			}
				
			inputMappings[name].Add(mapping);
		}

		/// <summary>
		/// Adds an alias for the given named mapping.
		/// </summary>
		/// <param name='alias'>
		/// The new mapping name.
		/// </param>
		/// <param name='existingName'>
		/// The existing mapping name.
		/// </param>
		public void AddMappingAlias(string alias, string existingName)
		{
			if (inputMappings.ContainsKey(existingName))
			{
				// The alias shares the same list, so later AddMapping calls on either name change
				// both; an unknown existingName adds nothing.
				inputMappings[alias] = inputMappings[existingName];
			}
		}
			
		/// <summary>
		/// Indicates whether the named mapping exists.
		/// </summary>
		public bool MappingExists(string name)
		{
			return inputMappings.ContainsKey(name);
		}
			
		/// <summary>
		/// Swaps the specified mappings.
		/// </summary>
		public void SwapMappings(string name1, string name2)
		{
			// Both names must already exist, or the Dictionary indexer throws
			// KeyNotFoundException.
			List<IInputMapping> temp = inputMappings[name1];
			inputMappings[name1] = inputMappings[name2];
			inputMappings[name2] = temp;
		}

		/// <summary>
		/// Adds an axis with the given name.
		/// </summary>
		public void AddAxis(string name, IInputAxis axis)
		{
			if (!inputAxes.ContainsKey(name))
			{
				inputAxes[name] = new List<IInputAxis>();
			}
				
			inputAxes[name].Add(axis);
		}

		/// <summary>
		/// Replaces the value of the named axis.
		/// </summary>
		/// <param name='name'>
		/// The name of the axis.
		/// </param>
		/// <param name='axis'>
		/// The new value of the axis.
		/// </param>
		public void ReplaceAxis(string name, IInputAxis axis)
		{
			// Drops every axis previously added under the name, including the defaults.
			inputAxes[name] = new List<IInputAxis>();
			inputAxes[name].Add(axis);
		}

		/// <summary>
		/// Assigns an image to the named button.
		/// </summary>
		public void SetButtonImage(Buttons button, PixImage image)
		{
			buttonImages[button] = image;
		}

		/// <summary>
		/// Gets the input image.
		/// </summary>
		public PixImage GetInputImage(string input)
		{
			if (string.IsNullOrEmpty(input))
			{
				return null;
			}
				
			if (!inputMappings.ContainsKey(input))
			{
				return null;
			}
				
			// Only the first mapping and its first button decide the icon, so registration order
			// matters: AddDefaultMappings registers gamepad mappings before key ones, so
			// "MenuSelect" shows the image for Buttons.A.
			if (!(inputMappings[input][0] is ButtonMapping))
			{
				return null;
			}
				
			ButtonMapping buttonMapping = (ButtonMapping)inputMappings[input][0];
				
			if (!buttonImages.ContainsKey(buttonMapping.Buttons[0]))
			{
				return null;
			}
				
			return buttonImages[buttonMapping.Buttons[0]];
		}
		#endregion

		#region Input Query Methods
		/// <summary>
		/// Indicates whether an input with the given name is currently down.
		/// </summary>
		public bool IsDown(string name)
		{
			// Names added with AddPressed count as down until the next Update clears them.
			if (pressed.ContainsKey(name))
			{
				return true;
			}

			if (inputMappings.ContainsKey(name))
			{
				foreach (IInputMapping mapping in inputMappings[name])
				{
					if (mapping.IsDown(this))
					{
						return true;
					}
				}
			}
				
			return false;
		}

		/// <summary>
		/// Indicates whether an input with the given name has been pressed since the
		/// last update.
		/// </summary>
		public bool WasPressed(string name)
		{
			if (pressedCleared)
			{
				return false;
			}

			if (pressed.ContainsKey(name) && !lastPressed.ContainsKey(name))
			{
				return true;
			}

			if (inputMappings.ContainsKey(name))
			{
				foreach (IInputMapping mapping in inputMappings[name])
				{
					// A repeat reported by CheckRepeat counts as a new press.
					if (mapping.WasPressed(this) ||
						mapping.CheckRepeat(this, PixGame.Instance.SecondsElapsed))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Indicates whether an input with the given name has been released since the
		/// last update.
		/// </summary>
		public bool WasReleased(string name)
		{
			if (pressedCleared)
			{
				return false;
			}

			if (!pressed.ContainsKey(name) && lastPressed.ContainsKey(name))
			{
				return true;
			}

			if (inputMappings.ContainsKey(name))
			{
				foreach (IInputMapping mapping in inputMappings[name])
				{
					if (mapping.WasReleased(this))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Indicates whether an input with the given name has been fully clicked, allowing
		/// for a grace window for release.
		/// </summary>
		public bool WasClicked(string name)
		{
			return WasClicked(name, null);
		}

		/// <summary>
		/// Indicates whether an input with the given name has been fully clicked, allowing
		/// for a grace window for release.
		/// </summary>
		public bool WasClicked(string name, object sender)
		{
			if (pressedCleared)
			{
				return false;
			}

			// With a sender, a click counts only if that sender saw the press: the press is
			// remembered per sender and forgotten when the release is reported, so a release of a
			// press made before the sender started asking is ignored. Without a sender any release
			// counts.
			if (sender != null)
			{
				if (WasPressed(name))
				{
					// Sender requested a click, store it
					clickRequests[sender] = name;
				}
				else if (!clickRequests.ContainsKey(sender))
				{
					return false;
				}
			}
				
			if (!pressed.ContainsKey(name) && lastPressed.ContainsKey(name))
			{
				if (sender != null)
				{
					// We got a successful click
					clickRequests.Remove(sender);
				}
					
				return true;
			}

			if (inputMappings.ContainsKey(name))
			{
				foreach (IInputMapping mapping in inputMappings[name])
				{
					// A repeat also counts as a click, so a held input clicks on each repeat as
					// well as on release.
					if (mapping.WasReleased(this) ||
						mapping.CheckRepeat(this, PixGame.Instance.SecondsElapsed))
					{
						if (sender != null)
						{
							// We got a successful click
							clickRequests.Remove(sender);
						}
							
						return true;
					}
				}
			}
				
			return false;
		}
			
		/// <summary>
		/// Returns the current value of the given axis.
		/// </summary>
		public float GetAxis(string name)
		{
			if (!inputAxes.ContainsKey(name))
			{
				return 0;
			}
				
			// The first axis with a nonzero value wins, so axes added earlier take priority.
			foreach (IInputAxis axis in inputAxes[name])
			{
				float val = axis.GetValue(this);

				if (val != 0)
				{
					return val;
				}
			}
				
			return 0;
		}

		/// <summary>
		/// Indicates whether the current input device is expected to be a controller.
		/// </summary>
		public bool UseControllerAsPrimaryInput()
		{
			if (RequireController)
			{
				return true;
			}

			// Checked once and cached; a controller connected or removed later does not change the
			// answer unless RequireController is set. Only player one is checked.
			if (!haveCheckedController)
			{
				haveCheckedController = true;
					
				useControllerAsPrimaryInput = GamePad.GetState(PlayerIndex.One).IsConnected;
			}
				
			return useControllerAsPrimaryInput;
		}

		/// <summary>
		/// Indicates whether the current device has multiple shoulder buttons.
		/// </summary>
		public bool HasMultipleShoulderButtons()
		{
			return true;
		}

		/// <summary>
		/// Indicates whether the current input device has a right stick.
		/// </summary>
		public bool HasRightStick()
		{
			return UseControllerAsPrimaryInput();
		}
			
		/// <summary>
		/// Gets the initial input, used when the starting the game. Looks for a button
		/// press in gamepads and Interrupt input on mouse interface.
		/// </summary>
		public bool GetInitialInput()
		{
			return GetInitialInput(true, true);
		}
			
		/// <summary>
		/// Gets the initial input, used when the starting the game. Looks for a button
		/// press in gamepads and Interrupt input on mouse interface.
		/// </summary>
		public bool GetInitialInput(bool needInitialPress, bool assignPlayer)
		{
			if (pressedCleared)
			{
				return false;
			}

			if (!UseControllerAsPrimaryInput())
			{
				// Without a controller, starting takes a full click of "Interrupt", which
				// completes on release.
				return WasClicked("Interrupt");
			}
				
			// If the current player holds Start or A without a fresh press, the loop returns false
			// without looking at the remaining players.
			for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
			{
				if (GamePad.GetState(player).Buttons.Start != ButtonState.Pressed &&
					GamePad.GetState(player).Buttons.A != ButtonState.Pressed)
				{
					continue;
				}
					
				// A different player replaces the gamepad manager and is accepted on a held
				// button, without the fresh-press check applied to the current player.
				if (gamePadManager != null && gamePadManager.PlayerIndex == player)
				{
					// Need a fresh initial press
					if (needInitialPress &&
						!gamePadManager.PressedButtons.Contains(Buttons.Start) &&
						!gamePadManager.PressedButtons.Contains(Buttons.A))
					{
						return false;
					}
				}
				else
				{
					// Swap in the new player
					gamePadManager = new GamePadManager(player);
					gamePadManager.RepeatDelay = repeatDelay;
				}
					
					
				if (!assignPlayer)
				{
					// Don't store the controlling player
					return true;
				}
					
				haveControllingPlayer = true;
				controllingPlayer = player;

				// Make sure gamer is signed in if required
				PixGame.Instance.GameHost.UpdateSignedInGamer(player);

				// On a missing sign-in the swapped manager and controllingPlayer stay set, but
				// haveControllingPlayer goes back to false so the caller keeps asking for initial
				// input.
				if (PixGame.Instance.GameHost.RequireSignIn &&
					!PixGame.Instance.GameHost.HaveSignedInGamer)
				{
					// Prompt for sign in after initial input
					PixGame.Instance.GameHost.RequireSignedInGamer();
						
					// Require another round of initial input
					haveControllingPlayer = false;
					return false;
				}
					
				return true;
			}
				
			return false;
		}

		/// <summary>
		/// Queues a vibration for the given number of seconds.
		/// </summary>
		public void AddVibration(float leftMotor, float rightMotor, float durationSeconds)
		{
			gamePadManager.ForceFeedback.AddVibration(leftMotor, rightMotor, durationSeconds);
		}

		/// <summary>
		/// Sets constant vibration across each motor.
		/// </summary>
		public void SetVibration(float leftMotor, float rightMotor)
		{
			gamePadManager.ForceFeedback.SetVibration(leftMotor, rightMotor);
		}
			 
		/// <summary>
		/// Adds a pressed input with the given name.
		/// </summary>
		public void AddPressed(string key)
		{
			pressed[key] = true;
		}
			
		/// <summary>
		/// Resets the pressed state so that no inputs are returned until next update.
		/// </summary>
		public void ClearPressed()
		{
			pressedCleared = true;
		}
		#endregion

		#region Mouse and Touch
		/// <summary>
		/// Gets the current mouse position, in pixels.
		/// </summary>
		public Vector2 GetMousePosition()
		{
			if (mouseClickManager == null)
			{
				return Vector2.Zero;
			}
				
			Vector2 zeroToOne = mouseClickManager.CurrentPosition;
				
			// The position is in the 0 to 1 range; for example (0.5, 0.25) on a 1280 by 720 screen
			// gives (640, 180).
			return new Vector2(zeroToOne.X * PixGame.Instance.ScreenWidth,
				zeroToOne.Y * PixGame.Instance.ScreenHeight);
		}
			
		/// <summary>
		/// Sets the position of the mouse
		/// </summary>
		/// <param name="position">Position.</param>
		public void SetMousePosition(Vector2 position)
		{
		}

		/// <summary>
		/// Gets the current mouse wheel delta.
		/// </summary>
		public int GetMouseWheelDelta()
		{
			if (mouseClickManager != null)
			{
				return mouseClickManager.WheelDelta;
			}
				
			return 0;
		}
			
		/// <summary>
		/// Gets a value indicating whether the left mouse button is currently down.
		/// </summary>
		public bool IsLeftMouseButtonDown()
		{
			return mouseClickManager != null && mouseClickManager.LeftButton.IsDown;
		}
			
		/// <summary>
		/// Gets a value indicating whether the right mouse button is currently down.
		/// </summary>
		public bool IsRightMouseButtonDown()
		{
			return mouseClickManager != null && mouseClickManager.RightButton.IsDown;
		}

		/// <summary>
		/// Updates the input state for the current frame.
		/// </summary>
		public void Update(float secondsElapsed)
		{
			// Double-tap timing runs off this accumulator, so it depends on Update being called
			// every frame.
			secondsSinceLastTap += secondsElapsed;

			// Swapping the two dictionaries moves last update's AddPressed names into lastPressed
			// and empties pressed without allocating, so a name added with AddPressed counts as
			// pressed for one update and as released on the next.
			Dictionary<string, bool> swap = lastPressed;
			lastPressed = pressed;
			pressed = swap;
			pressed.Clear();

			gamePadManager.Update(secondsElapsed);

			// Called on every update while the controlling player's pad stays disconnected, not
			// just once.
			if (HaveControllingPlayer && !gamePadManager.CurrentState.IsConnected)
			{
				PixGame.Instance.LostControl();
			}

			keyPressManager.UpdateState(Keyboard.GetState());
			mouseClickManager.UpdateState(Mouse.GetState());

			// Reset last, so a ClearPressed call made during the previous frame suppresses press,
			// release, click, initial-input and gesture results until exactly this point. IsDown
			// ignores it.
			pressedCleared = false;
		}
			
		PixMultiTouchStatus multiTouchStatus;
		Vector2 lastTouchPosition;
		Vector2 lastMousePosition;

		/// <summary>
		/// Handles a multi-touch, checking for gestures like dragging with 2 fingers
		/// or pinching.
		/// </summary>
		private void HandleMultiTouch(PixUI userInterface, PixTouch touch1, PixTouch touch2)
		{
			// Clearing single-touch status stops either finger of a two-finger gesture from later
			// raising a tap, hold or flick when it lifts.
			touchStatus.Clear();

			// Ordering by TouchID keeps LastPosition tied to the lower ID and LastPosition2 to the
			// higher one whichever order the touches arrive in.
			if (touch1.TouchID > touch2.TouchID)
			{
				PixTouch temp = touch1;

				touch1 = touch2;
				touch2 = temp;
			}

			if (touch1.TouchState == EPixTouchState.Started)
			{
				multiTouchStatus.LastPosition = touch1.Position;
			}

			if (touch2.TouchState == EPixTouchState.Started)
			{
				multiTouchStatus.LastPosition2 = touch2.Position;
			}

			if (touch1.TouchState == EPixTouchState.Moved ||
				touch2.TouchState == EPixTouchState.Moved)
			{
				Vector2 delta1 = touch1.Position - multiTouchStatus.LastPosition;
				Vector2 delta2 = touch2.Position - multiTouchStatus.LastPosition2;
					
				// 0.5 is the cosine of 60 degrees: deltas within 60 degrees of each other make a
				// two-finger drag, deltas more than 120 degrees apart make a pinch. If either
				// delta is zero, Normalize yields NaN and both comparisons are false, so no
				// gesture is raised.
				float dot = Vector2.Dot(Vector2.Normalize(delta1), Vector2.Normalize(delta2));
					
				if (delta1.Length() > 0 && delta2.Length() > 0 && dot > 0.5f)
				{
					userInterface.HandleGesture(new PixGesture()
					{
						GestureType = EPixGestureType.TwoFingerDrag,
						Position = touch1.Position,
						Delta = delta1,
						TouchID = touch1.TouchID,
						Position2 = touch2.Position,
						Delta2 = delta2,
						TouchID2 = touch2.TouchID
					});
				}
				else if (dot < -0.5f)
				{
					userInterface.HandleGesture(new PixGesture()
					{
						GestureType = EPixGestureType.Pinch,
						Position = touch1.Position,
						Delta = delta1,
						TouchID = touch1.TouchID,
						Position2 = touch2.Position,
						Delta2 = delta2,
						TouchID2 = touch2.TouchID
					});
				}
			}

			// Stored on every call so the next deltas cover one frame, not the time since the
			// touches began.
			multiTouchStatus.LastPosition = touch1.Position;
			multiTouchStatus.LastPosition2 = touch2.Position;
		}

		/// <summary>
		/// Handles a touch. Used for interaction with PixUI elements.
		/// </summary>
		public void HandleTouch(PixUI userInterface, PixTouch pixTouch)
		{
			if (touchStatus.ContainsKey(pixTouch.TouchID))
			{
				PixTouchStatus status = touchStatus[pixTouch.TouchID];

				// A Moved report at an unchanged position is treated as Held, which is the only
				// state that can raise a Hold gesture.
				if (pixTouch.TouchState == EPixTouchState.Moved && pixTouch.Position == status.LastPosition)
				{
					pixTouch.TouchState = EPixTouchState.Held;
				}
			}

			userInterface.HandleTouch(pixTouch);

			// Status is created only from a Started report, so a touch whose start was missed
			// reaches the UI but never produces gestures. The Started frame returns here without
			// sampling, so TotalSecondsElapsed counts from the second report.
			if (!touchStatus.ContainsKey(pixTouch.TouchID))
			{
				if (pixTouch.TouchState == EPixTouchState.Started)
				{
					touchStatus[pixTouch.TouchID] = new PixTouchStatus()
					{
						StartPosition = pixTouch.Position,
						LastPosition = pixTouch.Position,
						PositionOfLastVelocitySample = pixTouch.Position,
						GotInfoThisFrame = true
					};
				}

				return;
			}

			PixTouchStatus touchStatusValue = touchStatus[pixTouch.TouchID];

			// Time and sample counts advance at most once per frame even if the same touch is
			// reported more than once; UpdateUserInterface resets the flag before polling.
			if (!touchStatusValue.GotInfoThisFrame)
			{
				touchStatusValue.GotInfoThisFrame = true;
				touchStatusValue.LastSecondsElapsed = PixGame.Instance.SecondsElapsed;
				touchStatusValue.TotalSecondsElapsed += touchStatusValue.LastSecondsElapsed;
				touchStatusValue.NumSamples++;

				// Velocity is resampled on every fourth report, or on release when fewer than four
				// were taken, so a flick uses movement over several frames rather than one.
				// Example: a touch that moved 40 px while 0.05 s accumulated since the last sample,
				// this frame included, gets a velocity of 800 px per second.
				if (touchStatusValue.NumSamples % 4 == 0 ||
					(pixTouch.TouchState == EPixTouchState.Released && touchStatusValue.NumSamples < 4))
				{
					if (pixTouch.Position != touchStatusValue.PositionOfLastVelocitySample)
					{
						touchStatusValue.Velocity = (pixTouch.Position - touchStatusValue.PositionOfLastVelocitySample)
							/ (touchStatusValue.SecondsSinceLastVelocitySample + touchStatusValue.LastSecondsElapsed);
					}
					else
					{
						touchStatusValue.Velocity = Vector2.Zero;
					}

					touchStatusValue.PositionOfLastVelocitySample = pixTouch.Position;
					touchStatusValue.SecondsSinceLastVelocitySample = 0;
				}
				else
				{
					touchStatusValue.SecondsSinceLastVelocitySample += touchStatusValue.LastSecondsElapsed;
				}
			}

			float distance = Vector2.Distance(touchStatusValue.StartPosition, pixTouch.Position);

			switch (pixTouch.TouchState)
			{
				case EPixTouchState.Moved:
					touchStatusValue.LastDelta = pixTouch.Position - touchStatusValue.LastPosition;

					HandleGesture(userInterface, new PixGesture()
					{
						GestureType = EPixGestureType.Drag,
						TouchID = pixTouch.TouchID,
						Position = pixTouch.Position,
						Delta = touchStatusValue.LastDelta,
						StartPosition = touchStatusValue.StartPosition
					});

					touchStatusValue.LastPosition = pixTouch.Position;
					// Once a touch has strayed 30 px from its start it can no longer raise a Hold,
					// even if it comes back.
					if (distance >= 30)
						touchStatusValue.Moved = true;
					touchStatus[pixTouch.TouchID] = touchStatusValue;
					break;
				case EPixTouchState.Held:
					if (!touchStatusValue.Moved && touchStatusValue.TotalSecondsElapsed > 1)
					{
						HandleGesture(userInterface, new PixGesture()
						{
							GestureType = EPixGestureType.Hold,
							TouchID = pixTouch.TouchID,
							Position = touchStatusValue.StartPosition,
							StartPosition = touchStatusValue.StartPosition
						});

						// Marking the touch as moved makes Hold fire only once per touch.
						touchStatusValue.Moved = true;
					}
					touchStatus[pixTouch.TouchID] = touchStatusValue;
					break;
				case EPixTouchState.Released:
					// A release farther than MaxStationaryDistance from the start is a flick
					// carrying the sampled velocity in Delta; a closer release under 0.25 s of
					// touch time is a tap; a slower stationary release raises nothing.
					if (distance > PixGesture.MaxStationaryDistance)
					{
						HandleGesture(userInterface, new PixGesture()
						{
							GestureType = EPixGestureType.Flick,
							TouchID = pixTouch.TouchID,
							Position = touchStatusValue.StartPosition,
							Delta = touchStatusValue.Velocity,
							StartPosition = touchStatusValue.StartPosition
						});
					}
					else if (touchStatusValue.TotalSecondsElapsed < 0.25f)
					{
						// A tap within 0.25 s of the previous tap and near it becomes a double
						// tap. The timer resets after either kind, so a third quick tap is again
						// reported as a double tap.
						if (secondsSinceLastTap < 0.25f &&
							Vector2.Distance(pixTouch.Position, lastTapPosition) < PixGesture.MaxStationaryDistance)
						{
							HandleGesture(userInterface, new PixGesture()
							{
								GestureType = EPixGestureType.DoubleTap,
								TouchID = pixTouch.TouchID,
								Position = touchStatusValue.StartPosition,
								StartPosition = touchStatusValue.StartPosition
							});
						}
						else
						{
							HandleGesture(userInterface, new PixGesture()
							{
								GestureType = EPixGestureType.Tap,
								TouchID = pixTouch.TouchID,
								Position = touchStatusValue.StartPosition,
								StartPosition = touchStatusValue.StartPosition
							});
						}

						secondsSinceLastTap = 0;
						lastTapPosition = pixTouch.Position;
					}

					touchStatus.Remove(pixTouch.TouchID);
					break;
				case EPixTouchState.Invalid:
					touchStatus.Remove(pixTouch.TouchID);
					break;
			}
		}
			
		private void HandleGesture(PixUI userInterface, PixGesture gesture)
		{
			// Gestures are dropped while inputs are cleared, but touch tracking still advances, so
			// a touch that began before ClearPressed can raise gestures after the next Update.
			if (!pressedCleared)
			{
				userInterface.HandleGesture(gesture);
			}
		}
			
		/// <summary>
		/// Updates the user interface based on current input.
		/// </summary>
		public void UpdateUserInterface(PixUI userInterface)
		{
			touchIDs.Clear();
			         
			// A dictionary can't be altered while enumerating it,
			// so do it in two steps.
			foreach (KeyValuePair<int, PixTouchStatus> pair in touchStatus)
			{
				touchIDs.Add(pair.Key);
			}
				
			foreach (int touchID in touchIDs)
			{
				PixTouchStatus touchStatusValue = touchStatus[touchID];
				touchStatusValue.GotInfoThisFrame = false;
				touchStatus[touchID] = touchStatusValue;
			}
				
			var touchState = TouchPanel.GetState();
				
			foreach (var touch in touchState)
			{
				HandleTouch(userInterface, PixTouch.FromWP7Touch(touch));
			}
		}
		#endregion
	}
}
