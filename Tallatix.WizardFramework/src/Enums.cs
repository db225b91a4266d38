using System;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// The standard buttons of the wizard form.
	/// </summary>
	public enum Buttons
	{
		Help,
		Back,
		Next,
		Save,
		Abort,
		/// <summary>Same button as Save.</summary>
		Finish = Save,
		/// <summary>Same button as Abort.</summary>
		Cancel = Abort,
	}

	/// <summary>
	/// Display mode of the wizard: which buttons are shown and whether the navigation bar shows images.
	/// </summary>
	public enum Mode
	{
		WizardMode,
		OptionMode,
		OptionModeWithoutBackNext,
		WizardModeWithAction,
		/// <summary>Same as WizardMode.</summary>
		Wizard = WizardMode,
		/// <summary>Display mode for wizard images; behaves as WizardMode.</summary>
		Square = WizardMode,
		/// <summary>Display mode for wizard images; behaves as WizardMode.</summary>
		Small = WizardMode,
	}

	/// <summary>
	/// State flags of a navigation bar item.
	/// </summary>
	[Flags]
	public enum StatesOfItems
	{
		VisibleItem = 1,
		EnabledItem = 2,
		ActiveItem = 4,
		Highlighted = 8,
		VisitedItem = 16,
	}

	/// <summary>
	/// The look an item is drawn with.
	/// </summary>
	internal enum DrawingState
	{
		Enabled,
		EnabledHighlighted,
		Active,
		ActiveHighlighted,
		Disabled,
	}
}
