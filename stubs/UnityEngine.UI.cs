// Stand-in for Unity's UI: a Text holds its string and draws nothing.
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
}
