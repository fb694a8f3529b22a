using System.Text;

/// <summary>
/// The save store the game writes through: paths relative to the platform's save folder (PCStorage
/// on a PC).
/// </summary>
public interface ISHStorage
{
    string ReadText(string path);
    string ReadText(string path, Encoding encoding);
    byte[] ReadBytes(string path);
    void WriteText(string path, string data);
    void WriteText(string path, string data, Encoding encoding);
    void WriteBytes(string path, byte[] data);
    void Delete(string path);
    bool Exists(string path);
    string[] GetFiles();
}
