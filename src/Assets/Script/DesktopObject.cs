/*
 * Turns clicks on a desktop icon into selection and opening. The first click through
 * IconButtonClick selects the icon and opens a 0.4 second window, and any click inside that window
 * calls the overridable DoubleClicked. Selection is registered with GameManager, which deselects
 * the previously selected object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesktopObject : MonoBehaviour
{
    [SerializeField] protected GameObject m_SelectedImage;

    protected GameManager m_GameManager;

    private bool m_Selected;
    private bool m_InitialIconButtonClick = false;

    private Coroutine m_InitialButtonClickCoroutine;

    public virtual void Start()
    {
        m_GameManager = GameManager.GM;
    }

    public virtual void Update()
    {

    }

    public virtual void SingleClick()
    {
        m_InitialIconButtonClick = true;
        m_InitialButtonClickCoroutine = StartCoroutine(InitialButtonClickWindow());
        m_GameManager.SetSelectedObject(this);

        m_Selected = true;
        m_SelectedImage.SetActive(true);
    }

    public virtual void DoubleClicked()
    {

    }

    public void IconButtonClick()
    {
        if (!m_InitialIconButtonClick)
        {
            SingleClick();
        }
        else
        {
            DoubleClicked();
        }
    }

    public void Deselect()
    {
        m_Selected = false;
        m_SelectedImage.SetActive(false);
    }

    /// <summary>
    /// Each single click starts its own timer, and a double click does not clear the flag, so a
    /// third quick click also counts as a double click.
    /// </summary>
    IEnumerator InitialButtonClickWindow()
    {
        yield return new WaitForSeconds(0.4f);
        m_InitialIconButtonClick = false;
    }
}
