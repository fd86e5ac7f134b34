using System.IO;
using UnityEngine;
using Xunit;
public class Scratch : GameTest
{
    [Fact]
    public void Log()
    {
        var log = new System.Text.StringBuilder();
        foreach (float t2 in new[] { 1.6f, 2f, 3f, 4f })
        foreach (bool left in new[] { true, false })
        {
            LaunchAfterGuides(0, 5);
            Click(Lobby + "StartBtn");
            Engine.Wait(8);
            Swipe(true);
            int i = 0;
            for (; i < 30 * 60 && !Shown("Canvas/UISettlement"); i++) Engine.Frame();
            Click("Canvas/UISettlement/Bg/Return"); Click(Lobby + "StartBtn"); Engine.Wait(t2); Swipe(left); i = 0;
              for (; i < 30 * 60 && !Shown("Canvas/UISettlement"); i++) Engine.Frame();
              log.AppendLine(t2 + " " + left + " second ends after " + i / 60f + " dist " + Text("Canvas/UIAsset/DisNum"));
        }
        File.WriteAllText("/tmp/log.txt", log.ToString());
    }
}
