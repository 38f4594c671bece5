/// <summary>
/// A message dialog that also carries a public animation flag.
/// </summary>
public class MessageGirl02Dialog : MessageDialog
{
    public bool animation;
}
