/*
 * Bit flags for accessory slots: Glass, Shoulder, Head and Hip combine with bitwise OR.
 */
using System;

[Flags]
public enum AccessoryType
{
	None = 0,
	Glass = 1,
	Shoulder = 2,
	Head = 4,
	Hip = 8
}
