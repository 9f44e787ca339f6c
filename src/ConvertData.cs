using System;
using System.Text;

/// <summary>
/// The form play data is saved in: SaveData turns the JSON into the stored text and LoadData turns
/// it back.
/// </summary>
public static class ConvertData
{
    public static string SaveData(string data)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
    }

    public static object LoadData(string data)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(data));
    }
}
