/*
 * One serialisable item effect: an attribute type and the amount it carries.
 */
using System;

[Serializable]
public class ItemAttribute
{
	public ItemAttributeType type;
	public float value;
}
