// What Unity's 2D physics gives the Candy prefab: each level piece is 200 wide, laid side by side in
// the Level in sibling order, and the player stands at x 100. Outside a piece's opening the player
// fails; the first frame over the victory piece (the one with no opening) wins.
using UnityEngine;
using UnityEngine.UI;

public class CandyPiece : Component
{
    public float m_OpeningBottom;
    public float m_OpeningTop;
}

public class CandyPhysics : MonoBehaviour
{
    [SerializeField] private Slider m_PlayerSlider;
    [SerializeField] private Transform m_Level;

    private bool m_VictoryReached;

    private void Update()
    {
        int index = (int)((100 - m_Level.position.x) / 200);
        if (index >= m_Level.childCount)
            return;

        CandyPiece piece = m_Level.GetChild(index).GetComponent<CandyPiece>();
        if (piece == null && !m_VictoryReached)
        {
            m_VictoryReached = true;
            GetComponent<CandyMinigame>().CompletedMinigame();
        }
        else if (piece != null && (m_PlayerSlider.value < piece.m_OpeningBottom || m_PlayerSlider.value > piece.m_OpeningTop))
        {
            GetComponent<CandyMinigame>().FailedMinigame();
        }
    }
}
