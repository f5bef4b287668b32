using System.Collections.Generic;

/// <summary>
/// The touchables that are enabled, in the order they registered.
/// </summary>
public class TouchableRegistry : SingletonInstance<TouchableRegistry>
{
    private readonly List<Touchable> m_touchables = new List<Touchable>();

    public IList<Touchable> Touchables { get { return m_touchables.AsReadOnly(); } }

    public void Register(Touchable touchable)
    {
        if (!m_touchables.Contains(touchable))
        {
            m_touchables.Add(touchable);
        }
    }

    public void Deregister(Touchable touchable)
    {
        m_touchables.Remove(touchable);
    }
}
