/*
 * The menu scene: the managers kept across scenes (ApplicationManager with AudioEventListener,
 * StoryManager, NotificationManager, the conversation panel and its canvas), then the splash,
 * settings, confirmation and yes/no popup screens under the MenuManager.
 */
using System.Collections.Generic;
using EvnoVia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the menu scene in code. The managers and the conversation panel are created first,
    /// with no parent. A menu canvas then gets the splash, settings and confirmation screens. Each
    /// screen is given its texts and buttons, and each click goes to one of that screen's own
    /// public handlers. The screens are then handed references to one another through their fields,
    /// and the menu canvas is switched on last.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Managers first: each wakes in turn, and the StoryManager reads the session.
            GameObject app = Kit.Obj("ApplicationManager", null, false);
            Kit.Add<ApplicationManager>(app);
            Kit.Add<AudioEventListener>(app);
            // Switched on only after both components are on the object.
            app.SetActive(true);
            Kit.Add<StoryManager>("StoryManager", null);
            Kit.Add<NotificationManager>("NotificationManager", null);
            // Built before the menu canvas. Its canvas has no parent, so it is a root object,
            // which the panel keeps across scenes by its Awake.
            BuildConversationPanel();

            Canvas canvas = Kit.Canvas("MenuCanvas", null, false);
            Transform c = canvas.transform;
            // MenuManager sits on the canvas itself and is given only the splash screen.
            MenuManager menu = Kit.Add<MenuManager>(canvas.gameObject);

            SplashScreen splash = Kit.Add<SplashScreen>("Splash", c, false);
            SettingsScreen settings = Kit.Add<SettingsScreen>("SettingsScreen", c, false);
            ConfirmationPopup confirmation = Kit.Add<ConfirmationPopup>("Confirmation", c, false);
            menu._splashScreen = splash;

            Kit.Text("Title", splash.transform, "Welcome to the island");
            Kit.Button("Play", splash.transform, "Play", splash.OnPlayButton_Click);
            Kit.Button("Settings", splash.transform, "Settings", splash.OnSettingsButton_Click);
            splash._settingsScreen = settings;

            Kit.Text("SettingsTitle", settings.transform, "Settings");
            Kit.Button("DeleteProgress", settings.transform, "Delete progress", settings.DeleteProgress);
            Kit.Button("Back", settings.transform, "Back", settings.Back);
            settings._SplashScreen = splash;
            // The confirmation popup is given to the settings screen as its GameObject, while the
            // splash screen is given as the component.
            settings._ConfirmationScreen = confirmation.gameObject;

            Kit.Text("ConfirmationText", confirmation.transform, "Your progress has been deleted.");
            Kit.Button("Close", confirmation.transform, "Close", confirmation.OnCloseButton_Click);
            confirmation._settingsScreen = settings;
            // Settings holds splash and confirmation, and confirmation holds settings and splash,
            // so the three screens reference one another.
            confirmation._splashScreen = splash;

            Kit.YesNo(c);

            // Switched on last, after every screen field above is assigned.
            canvas.gameObject.SetActive(true);
        }

        // The conversation panel's canvas; the panel keeps it across scenes.
        static void BuildConversationPanel()
        {
            Canvas canvas = Kit.Canvas("ConversationCanvas", null, false);
            ConversationPanel panel = Kit.Add<ConversationPanel>(canvas.gameObject);
            Transform root = Kit.UI("ConversationRoot", canvas.transform).transform;
            panel._Root = root.gameObject;
            panel._PortraitImage = Kit.Image("Portrait", root);
            panel._NameText = Kit.Text("Speaker", root);
            panel._LineText = Kit.Text("Line", root);
            panel._InputField = Kit.Input("Answer", root);
            panel._SubmitButton = Kit.Button("Submit", root, "OK", panel.OnSubmitInput);
            panel._ContinueButton = Kit.Button("Continue", root, "Continue", panel.OnContinue);
            List<Button> replies = new List<Button>();
            for (int i = 0; i < 3; i++)
            {
                Button b = Kit.Button("Reply" + (i + 1), root, "", null);
                // Each reply button stores its index (0, 1 or 2) as a persistent int argument, so
                // the third button calls panel.OnResponse(2). ConversationPanel shows only as many
                // of these buttons as there are replies, so at most three replies can appear.
                UnityEditor.Events.UnityEventTools.AddIntPersistentListener(b.onClick, panel.OnResponse, i);
                replies.Add(b);
            }
            panel._ResponseButtons = replies.ToArray();
            // These names are matched case-insensitively against each line's Character.
            foreach (string who in new[] { "Guide", "Player" })
                panel._Portraits.Add(new CharacterPortrait { Name = who, Portrait = Kit.Icon(who) });
            canvas.gameObject.SetActive(true);
        }
    }
}
