/// <summary>
/// The tutorial steps, one per flag in GameStatic.Tutorials, each kept for the screen's life.
/// </summary>
public class Tutorials
{
    private readonly Tutorial[] tutorials = new Tutorial[GameStatic.TutorialCount];

    public Tutorials()
    {
        for (int i = 0; i < tutorials.Length; i++)
        {
            tutorials[i] = new Tutorial(i);
        }
    }

    public Tutorial GetTutorial(int index)
    {
        return tutorials[index];
    }
}
