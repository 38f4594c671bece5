/// <summary>
/// A message dialog type that adds no behaviour of its own.
/// </summary>
public class MessageGirl01Dialog : MessageDialog
{
}
