using System;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
	/// <summary>
	/// Represents a special left-right operator that can adjust a floating point range
	/// </summary>
	public class LeftRightValueEditor : HorizontalStack
	{
		/// <summary>
		/// Gets or sets the value of the 0-1 range based editor
		/// </summary>
		public float Value 
		{ 
			get { return value; } 
			set 
			{ 
				// Rounded to three decimals and then clamped, so 0.12345 becomes 0.123. Setting it
				// also refreshes the displayed text and fires UpdateAction.
				this.value = PixUtil.Clamp((float)(Math.Round(value * 1000) / 1000), MinValue, MaxValue); 
				UpdateText(); 
			} 
		}

		/// <summary>
		/// Not used
		/// </summary>
		public float Sensitivity { get; set; }

		/// <summary>
		/// Gets or sets the minimum allowed value
		/// </summary>
		public float MinValue { get; set; }

		/// <summary>
		/// Gets or sets the maximum allowed value
		/// </summary>
		public float MaxValue { get; set; }

    /// <summary>
    /// Gets or sets the change in value on each click
    /// </summary>
    public float ClickIncrement { get; set; }

    /// <summary>
    /// Gets or sets the additional label color to use for the value
    /// </summary>
    public static PixColor ValueColor = PixColor.Yellow;

    /// <summary>
    /// When true, incrementing past the maximum or descending past the minimum will move the value to the opposite max/min.
    /// </summary>
    public bool WrapAround { get; set; }

    /// <summary>
    /// When true, value will always be rounded to a whole number.
    /// </summary>
    public bool IntAlign { get; set; }

    /// <summary>
    /// When set, the value editor becomes editable by tapping on it.
    /// </summary>
    public bool IsEditable
    {
      get { return isEditable; }
      set 
      {
        // Switches the shown child between a tappable button and a plain TextBlock. The current
        // text is carried across either way.
        if(isEditable!=value)
        {
          isEditable = value;
          if(isEditable)
          {
            if (valueTouchButton == null)
              valueTouchButton = new TextTouchButton("Blah", valueText.Text) { ReleaseAction = EditValue };
            else
              valueTouchButton.Text = valueText.Text;

            valueWrapper.Child = valueTouchButton;
          }
          else
          {
            valueText = new TextBlock(valueTouchButton.Text) { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, TextColor = ValueColor };
            valueWrapper.Child = valueText;
          }

          // The two children can differ in size, so the stack is laid out again.
          wrapper.UpdateContentLayout();
        }
      }
    }

		/// <summary>
		/// Create a new LeftRight editor with a simple text label
		/// </summary>
		public LeftRightValueEditor(string label)
			: this(new TextBlock(label) { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center })
		{ }

		/// <summary>
		/// Create a new LeftRight editor with any custom UIElement label
		/// </summary>
		public LeftRightValueEditor(UIElement label)
		{
			ClickIncrement = .01f;

			// Only ArrowLeft is checked. The right button uses the same kind of button as the
			// left.
			bool imageButton = PixGame.Instance.GetImage("ArrowLeft") != null;

			Children.Add(left = imageButton ? (TouchButton)(new ImageTouchButton("ArrowLeft")) : new TextTouchButton("blah", " - "));
			left.VerticalAlignment = EVerticalAlignment.Center;

			wrapper = new VerticalStack() { HorizontalPadding = PixUI.DefaultScale * 5, VerticalPadding = PixUI.DefaultScale * -1, ChildSpacing = PixUI.DefaultScale * -2, HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, Greedy = true };
			Children.Add(wrapper);
			if (label != null)
				wrapper.Children.Add(label);
			
			valueWrapper = new UIElementWrapper() { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center };
			wrapper.Children.Add(valueWrapper);
			// valueText must exist before Value is assigned below, because the Value setter writes
			// the text through it.
			valueWrapper.Child = valueText = new TextBlock() { HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center, TextColor = ValueColor };
			
			Children.Add(right = imageButton ? (TouchButton)(new ImageTouchButton("ArrowRight")) : new TextTouchButton("blah", " + "));
			right.VerticalAlignment = EVerticalAlignment.Center;
			right.HorizontalAlignment = EHorizontalAlignment.Right;

			// Assigned while MinValue and MaxValue are still 0, so it clamps to 0. The 0 to 1
			// range is set afterwards.
			Value = 0;
			MinValue = 0;
			MaxValue = 1;
			Sensitivity = .2f;
		}

    public override void Update(float secondsElapsed)
    {
      if (left.Pressed)
      {        
        dirty = true;
        // The first pressed frame steps once and plays the sound. After 0.4 seconds of holding, it
        // steps every frame. The right arrow waits 0.5 seconds.
        if (pressedSeconds == 0 || pressedSeconds > .4f)
        {
          if (pressedSeconds == 0)
            PixGame.Instance.PlaySound("MenuSelect");

          if (IntAlign)
            value -= 1;
          else
            value -= ClickIncrement;
        }

        pressedSeconds += PixGame.Instance.SecondsElapsed;
        // With wrap-around, going below the minimum adds the span: in a 0 to 1 range, -0.01
        // becomes 0.99.
        if (value < MinValue)
        {
          if (WrapAround)
            value += MaxValue - MinValue;
          else
            value = MinValue;
        }
        UpdateText();
      }
      else if (right.Pressed)
      {
        dirty = true;
        if (pressedSeconds == 0 || pressedSeconds > .5f)
        {
          if (pressedSeconds == 0)
            PixGame.Instance.PlaySound("MenuSelect");

          if (IntAlign)
            value += 1;
          else
            value += ClickIncrement;
        }

        pressedSeconds += PixGame.Instance.SecondsElapsed;
        if (value > MaxValue)
        {
          if (WrapAround)
            value -= MaxValue - MinValue;
          else
            value = MaxValue;
        }
        UpdateText();
      }
      else
        pressedSeconds = 0;

      base.Update(secondsElapsed);
    }

		/// <summary>
		/// If set to true, the value has been changed since this was last set to false.
		/// </summary>
		public bool WasChanged
		{
			// Reading clears the flag, so only the first read after a change returns true.
			get 
			{
				if (dirty)
				{
					dirty = false;
					return true;
				}
				return false;
			}
		}

    private void EditValue()
    {
      PixGame.Instance.GetKeyboardInput("New value:", "Please enter a value between " + MinValue + " and " + MaxValue, GetValueText(), (string text, object userData)=>
      {
        try
        {
          // Text that does not parse leaves the value unchanged.
          Value = PixUtil.Clamp(float.Parse(text), MinValue, MaxValue);
          dirty = true;
        }
        catch { }
      }, null);
    }

    private void UpdateText()
    {
      if(isEditable)
        valueTouchButton.Text = GetValueText();
      else
        valueText.Text = GetValueText();

      // The value text can change width, so the stack is laid out again.
      wrapper.UpdateContentLayout();

      // Called on every text refresh, which includes every frame an arrow is held.
      if (UpdateAction != null)
        UpdateAction(value);
    }

		protected virtual string GetValueText()
		{
      if (IntAlign)
        return Value.ToString("0");

      // Two decimals are shown although three are stored: 0.456 is shown as "0.46".
      return Value.ToString("0.00");
		}

		public Action<float> UpdateAction { get; set; }

		bool dirty = false;
		float value;
		TouchButton left, right;
		TextBlock valueText;
    TextTouchButton valueTouchButton;
		float pressedSeconds = 0;
		VerticalStack wrapper;
    bool isEditable = false;
    UIElementWrapper valueWrapper;
	}
}
