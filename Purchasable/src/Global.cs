/// <summary>
/// Who is playing: the user ID comes from the save (TinyData.ConfigureLogin) and is sent with
/// cloud backups; the name comes from a social login (FacebookProxy).
/// </summary>
public static class Global
{
    public static string UserId;

    public static string UserName;
}
