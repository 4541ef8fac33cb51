/*
 * Fills a quest progress toast with its title and description, a bar sized by progress over
 * progressMax, and a count label.
 */
using UnityEngine;
using TMPro;

public class QuestNotification : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI descriptionText;

    [SerializeField]
    private ResourceBar progressBar;

    [SerializeField]
    private TextMeshProUGUI progressText;

    public void UpdateToast(string title, string description, int progress, int progressMax)
    {
        titleText.text = title;
        descriptionText.text = description;

        progressBar.UpdateBar(progress, progressMax);
        // For example, progress 3 and progressMax 5 show as 3/5.
        progressText.text = string.Format("{0}/{1}", progress, progressMax);
    }
}
