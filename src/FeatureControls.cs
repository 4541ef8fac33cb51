using System;

/// <summary>
/// Game features that can be switched off for a while (Game.DisableFeatureControl); one bit each.
/// </summary>
[Flags]
public enum FeatureControls
{
	Triggers = 1 << 0
}
