/// <summary>
/// A row of table tbsong_lv1: the answer to spell, its Vietnamese title, and "artist" for a singer.
/// </summary>
public class tbsong_lv1
{
    public string answer { get; set; }
    public string vietname { get; set; }
    public string category { get; set; }
}
