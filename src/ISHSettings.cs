/// <summary>
/// A settings group that reads and writes its values through the settings INI file and can be
/// compared, copied and undone.
/// </summary>
public interface ISHSettings
{
    void Compare();
    void Copy();
    void Undo();
    void Load(INIParser parser);
    void Save(INIParser parser);
}
