/// <summary>
/// Singleton that creates one GameData and one ModelData when it is constructed; both getters
/// always return those same instances.
/// </summary>
public class ConfigTableManager : Singleton<ConfigTableManager>
{
    private GameData m_GameData;
    private ModelData m_ModelData;

    public GameData GameData
    {
        get { return m_GameData; }
    }

    public ModelData ModelData
    {
        get { return m_ModelData; }
    }

    public ConfigTableManager()
    {
        m_GameData = new GameData();
        m_ModelData = new ModelData();
    }
}
