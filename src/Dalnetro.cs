/// <summary>
/// Holds public constant strings, each formed by appending a private numeric id string to a shared
/// prefix, one for each of the two ids.
/// </summary>
public class Dalnetro
{
    private const string DALNETRO_NUM = "530";
    public const string MELVOLIN_DOWNLOAD_LINK = "http://m.games.example/detail.html?game_id=" + DALNETRO_NUM;

    private const string DALNETRO_MOBILE_NUM = "380";
    public const string MELVOLIN_MOBILE_DOWNLOAD_LINK = "http://m.games.example/detail.html?game_id=" + DALNETRO_MOBILE_NUM;
}
