using System;

// 子オブジェクトとの対応づけ
/// <summary>
/// Marks a serialized field with the name of the child object it belongs to, e.g.
/// [Binding("CloseButton")] or [Binding("CloseButton", true)]; isRequired says the child must
/// exist. It only records the names; nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class BindingAttribute : Attribute
{
	public string Name { get; private set; }

	public bool IsRequired { get; private set; }

	public BindingAttribute(string name)
	{
		Name = name;
		IsRequired = false;
	}

	public BindingAttribute(string name, bool isRequired)
	{
		Name = name;
		IsRequired = isRequired;
	}
}
