using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ship computer's display. GameManager and the meteorites report to it through Instance, and
/// each report shows its own message on the screen.
/// </summary>
public class Hall_8000_HeavyDuty_SuperDisplay : MonoBehaviour
{
    public static Hall_8000_HeavyDuty_SuperDisplay Instance { get; private set; }

    [SerializeField]
    Text ScreenText;

    void Awake()
    {
        Instance = this;
    }

    public void AsteroidIncoming()
    {
        ScreenText.text = "Asteroid incoming !";
    }

    public void AsteroidHole()
    {
        ScreenText.text = "Impact ! The window is cracked !";
    }

    public void ElectricityAtMax()
    {
        ScreenText.text = "Electricity at max !";
    }

    public void ElectricityStopped()
    {
        ScreenText.text = "No more electricity !";
    }

    public void EndingWin()
    {
        ScreenText.text = "Earth in sight. Welcome home !";
    }

    public void EndingLose()
    {
        ScreenText.text = "Life support failed. Goodbye crew...";
    }
}
