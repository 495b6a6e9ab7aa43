// Prints what the screen would show: the scene, the active texts, hearts, the dust fill, the
// playing audio, the OnGUI labels and the live monsters with the screen points to aim at.
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenPrinter
{
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + EngineHost.SceneName + "\n");
        GameObject[] live = EngineHost.Objects.Where(go => go.activeInHierarchy).ToArray();
        foreach (GameObject go in live)
        {
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text;
            if (text != null) screen.Append("text " + Path(go.transform) + ": " + text.Replace("\n", "\\n") + "\n");
            if (go.GetComponent<Button>() != null) screen.Append("button " + go.name + "\n");
        }
        string[] hearts = live.Where(go => go.name.StartsWith("Heart") && go.GetComponent<Image>() != null)
            .Select(go => go.name + "=" + go.GetComponent<Image>().sprite?.name).ToArray();
        if (hearts.Length > 0) screen.Append("hearts " + string.Join(" ", hearts) + "\n");
        Image dust = live.FirstOrDefault(go => go.name == "DustAmount")?.GetComponent<Image>();
        if (dust != null) screen.Append("dust " + dust.fillAmount.ToString("0.00") + "\n");
        foreach (AudioSource source in EngineHost.Objects.SelectMany(go => go.GetComponents<AudioSource>()).OfType<AudioSource>().Where(s => s.isPlaying))
        {
            screen.Append("audio " + source.outputAudioMixerGroup?.name + ": " + source.clip?.name + " volume " + source.volume.ToString("0.00") + "\n");
        }
        if (EngineHost.GuiLabels.Count > 0) screen.Append("gui " + string.Join(" | ", EngineHost.GuiLabels) + "\n");
        Camera camera = Camera.main;
        foreach (MonsterController monster in live.Select(go => go.GetComponent<MonsterController>()).Where(m => m != null))
        {
            screen.Append("monster " + monster.name);
            Collider head = Tagged(monster.transform, "Krasue_Head"), heart = Tagged(monster.transform, "Krasue_Heart");
            if (head != null) screen.Append(" head " + Point(camera, head.transform));
            if (heart != null) screen.Append(" heart " + Point(camera, heart.transform));
            if (head == null && heart == null) screen.Append(" at " + Point(camera, monster.transform));
            screen.Append("\n");
        }
        return screen.ToString();
    }

    static Collider Tagged(Transform t, string tag)
    {
        if (t.CompareTag(tag)) return t.GetComponent<Collider>();
        for (int i = 0; i < t.childCount; i++)
        {
            Collider found = Tagged(t.GetChild(i), tag);
            if (found != null) return found;
        }
        return null;
    }

    static string Point(Camera camera, Transform t)
    {
        Vector3 p = camera.WorldToScreenPoint(t.position);
        return Mathf.Round(p.x) + " " + Mathf.Round(p.y);
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
