/// <summary>
/// Contract for view models, each initialized with an IModel panel.
/// </summary>
public interface IViewModel
{
	void Initialize(IModel panel);
}
