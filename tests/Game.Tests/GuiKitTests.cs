/*
 * Drives two popups by taps. The message popup queues boxes and shows the next one once a button
 * answers. The option popup toggles push and sets the BGM volume from its slider.
 */
using UnityEngine;
using Xunit;

public class GuiKitTests
{
	[Fact]
	public void MessagePopupButtonsAnswerAndShowTheNextQueuedBox()
	{
		TestGame.Reset();
		bool? answer = null;
		// The second box is queued while the first is up, so only the first is shown after the
		// frame.
		UIMessagePopup.ShowMessageBox("First", "Go on?", UIMessagePopup.eBoxType.YES_NO, r => answer = r);
		UIMessagePopup.ShowMessageBox("Second", "Done", UIMessagePopup.eBoxType.OK);
		EngineLoop.Frame();
		UIMessagePopup p = UIMessagePopup.instance;
		Assert.Equal("First", p.txtTitle.Text);

		// No passes false to the callback and brings up the queued OK box, whose layout hides No.
		p.btnNo.Tap();
		Assert.False(answer);
		Assert.Equal("Second", p.txtTitle.Text);
		Assert.True(p.btnNo.IsHidden());
		Assert.False(p.btnOK_One.IsHidden());

		p.btnOK_One.Tap();
		Assert.False(p.gameObject.activeSelf);
		Assert.Empty(UIMessagePopup.m_Que);
	}

	[Fact]
	public void OptionTogglesSwitchPushAndTheSliderSetsTheMusicVolume()
	{
		using (StubServer.GameServer server = TestGame.Server()) TestGame.LoadTables(server);	// the buttons' sounds
		// Push starts enabled, so the first tap turns it off and the second turns it back on.
		M2SDK.EnablePush(true);
		UIPopupOption p = UIPopupOption.instance;
		p.Show();
		EngineLoop.Frame();
		p.btnPush.Tap();
		Assert.False(M2SDK._IsEnablePush);
		p.btnPush.Tap();
		Assert.True(M2SDK._IsEnablePush);
		p.barBGM.Value = 0.25f;
		// The tap after setting Value applies it to LcAudio.
		p.barBGM.Tap();
		Assert.Equal(0.25f, LcAudio._VolumeBGM);
		p.btnReturn.Tap();
		Assert.False(p.gameObject.activeSelf);
	}
}
