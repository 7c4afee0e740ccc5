/*
 * Registers three scene builders with Engine, and each builder creates in code the GameObjects,
 * components and UI that its scene needs. Private serialized fields are filled by name through
 * Engine.SetField, and button events through Engine.Wire or AddListener. The three
 * ScriptableObject assets are made lazily on first read and then shared by every scene built
 * afterwards, so whatever they hold lasts across scene loads. Small builders at the end make every
 * node; they set activity last, so objects built inactive stay dormant as templates. Register must
 * run before any scene loads, and static initialization writes linked-moregames.xml next to the
 * program.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Belderix.Area;
using Belderix.Bomb;
using Belderix.Controller;
using Belderix.GamePlay;
using Belderix.Generic;
using Belderix.InAppStore;
using Belderix.Inventory;
using Belderix.Mission;
using Belderix.UI;
using Belderix.Waves;
using Tapjoy;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds in code what the three scenes and their prefabs would hold, in build-index order:
    /// 0 "StartUp", 1 "MainMenu", 2 "Game". The art is blank placeholders. Tests build their scenes
    /// with these builders too.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Where AdsManager asks for the player's country: a file on this machine.
        /// </summary>
        public static string ConsentUrl = "file://" + Path.Combine(AppContext.BaseDirectory, "country.json");

        /// <summary>
        /// The menu account's more-games list: the shipped moregames.xml, its icon links made for
        /// this folder.
        /// </summary>
        public static string MoreGamesUrl = "file://" + Linked("moregames.xml");

        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read, and is then reused by every later scene build.
        /// </summary>
        private static MainMenuManager menuManager;
        private static InventoryDetail inventory;
        private static GameData gameData;

        public static void Register()
        {
            // Kept in the summary's build-index order; the menu's Play button loads index 2 and
            // expects Game there.
            Engine.RegisterScene("StartUp", StartUp);
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("Game", Game);
        }

        #region Shared assets

        public static MainMenuManager MenuManager
        {
            get
            {
                // Uses Unity's Object truth test, so an asset that has been destroyed also counts
                // as missing and is made again, not only a null one.
                if (!menuManager)
                {
                    menuManager = ScriptableObject.CreateInstance<MainMenuManager>();
                    // The sound icons are private fields, so they are written by name through
                    // Engine.SetField, as the inspector would set them.
                    Engine.SetField(menuManager, "soundOnIcon", Blank());
                    Engine.SetField(menuManager, "soundOffIcon", Blank());
                }
                return menuManager;
            }
        }

        public static InventoryDetail Inventory
        {
            get
            {
                if (!inventory)
                {
                    inventory = ScriptableObject.CreateInstance<InventoryDetail>();
                    // Five entries, one per InventoryType the game uses. Entry derives each SKU
                    // from the type, so HE_Grenade gets "he_grenade". Four entries allow a video
                    // reward, and only Drinks is marked reusable.
                    inventory.ivList = new List<Details>
                    {
                        Entry(InventoryType.Health, InventoryGroup.Kits, 20, 50, "HP", isWatchVideo: true),
                        Entry(InventoryType.Shield, InventoryGroup.Equipment, 20, 80, "Armor", isWatchVideo: true),
                        Entry(InventoryType.Drinks, InventoryGroup.Survival, 20, 30, "Energy", isReuse: true),
                        Entry(InventoryType.Bomb, InventoryGroup.Explosives, 1, 150, "Bombs", isWatchVideo: true),
                        Entry(InventoryType.HE_Grenade, InventoryGroup.Explosives, 1, 100, "Grenades", isWatchVideo: true),
                    };
                }
                return inventory;
            }
        }

        public static GameData GameData
        {
            get
            {
                if (!gameData)
                {
                    gameData = ScriptableObject.CreateInstance<GameData>();
                    // One icon per MissionType value, None included.
                    Engine.SetField(gameData, "missionIcons", new List<Sprite> { Blank(), Blank(), Blank(), Blank(), Blank() });
                }
                return gameData;
            }
        }

        /// <summary>
        /// Each call makes a new Details record and a new blank sprite, so two calls for the same
        /// type never share an object.
        /// </summary>
        public static Details Entry(InventoryType type, InventoryGroup group, float pickAmount, int priceInCash, string amountTitle, bool isWatchVideo = false, bool isReuse = false)
        {
            var detail = new Details
            {
                type = type,
                uiGroup = group,
                pickAmount = pickAmount,
                priceInCash = priceInCash,
                amountTitle = amountTitle,
                isWatchVideo = isWatchVideo,
                isReuse = isReuse,
                inappSKU = type.ToString().ToLowerInvariant(),
                ivSprite = Blank(),
            };
            // name is not set in the initializer, so it is written by reflection from the type
            // name, for example "HE_Grenade".
            Engine.SetField(detail, "name", type.ToString());
            return detail;
        }

        #endregion

        #region StartUp

        /// <summary>
        /// Builds the boot scene: one AdsManager object that holds the canvas, the inactive dialog
        /// and loading templates, the consent file URL, the ad unit IDs and the store SKUs, and
        /// then a separate StartUpScene object. StartUpScene is added only after every AdsManager
        /// field is set.
        /// </summary>
        public static void StartUp()
        {
            var adsObject = new GameObject("AdsManager");
            AdsManager ads = adsObject.AddComponent<AdsManager>();
            ads.CanvasObj = Ui("Canvas", adsObject.transform);
            // Prefabs sit under an inactive holder, so only their clones come to life.
            var prefabs = new GameObject("Prefabs");
            prefabs.transform.SetParent(adsObject.transform, false);
            prefabs.SetActive(false);
            ads.DialogBox = DialogBoxPrefab(prefabs.transform);
            ads.Loading = LoadingPrefab(prefabs.transform);
            ads.consentUrl = ConsentUrl;

            ads.admobAppId = "app-example";
            ads.admobBannerBottomId = "banner-bottom";
            ads.admobBannerTopId = "banner-top";
            ads.admobBannerRectId = "banner-rect";
            ads.onLoadingInterstitialId = "interstitial-loading";
            ads.onHomeInterstitialId = "interstitial-home";
            ads.onNextInterstitialId = "interstitial-next";
            ads.onReplayInterstitialId = "interstitial-replay";
            ads.onPauseInterstitialId = "interstitial-pause";
            ads.onGameFailInterstitialId = "interstitial-fail";
            ads.onGameCompleteInterstitialId = "interstitial-complete";
            ads.onMoreGamesInterstitialId = "interstitial-moregames";
            ads.onExitInterstitialId = "interstitial-exit";
            ads.onSettingsInterstitialId = "interstitial-settings";
            ads.admobRewardBasedVideoAdId = "rewarded-video";
            // cash_pack, big_cash_pack and coin_pack match the three ItemData SKUs built in Store,
            // and coin_pack is also the argument the AdsTest buttons pass.
            ads.skus = new[] { "remove_ads", "cash_pack", "big_cash_pack", "coin_pack" };

            new GameObject("StartUpScene").AddComponent<StartUpScene>();
        }

        /// <summary>
        /// Every part is a child of the box, so copying the box copies the whole dialog with its
        /// heading, instruction, image, Yes and No buttons and bottom line.
        /// </summary>
        private static DialogBox DialogBoxPrefab(Transform parent)
        {
            DialogBox box = Ui("DialogBox", parent).AddComponent<DialogBox>();
            box.headingText = Label("Heading", box.transform);
            box.instructionText = Label("Instruction", box.transform);
            box.displayImage = Picture("Image", box.transform);
            box.positiveButton = Button("Yes", box.transform, "Yes");
            box.negativeButton = Button("No", box.transform, "No");
            box.bottomLineText = Label("BottomLine", box.transform);
            return box;
        }

        /// <summary>
        /// The Loading component sits on the root, and RandomBg on the background gets three blank
        /// sprites in loadingBG. The "Loading..." label is only parented, not stored in any field.
        /// </summary>
        private static GameObject LoadingPrefab(Transform parent)
        {
            GameObject loading = Ui("Loading", parent);
            loading.AddComponent<Loading>();
            Image background = Picture("Background", loading.transform);
            background.gameObject.AddComponent<RandomBg>().loadingBG = new[] { Blank(), Blank(), Blank() };
            Label("Text", loading.transform, "Loading...");
            return loading;
        }

        #endregion

        #region MainMenu

        /// <summary>
        /// Builds the menu on one root canvas. The menu panel starts active and the store panel
        /// inactive; they are siblings, so MainMenuController can swap them by switching activity.
        /// The more-games, daily-spin, consent and ads-test parts follow, and later siblings draw
        /// over earlier ones.
        /// </summary>
        public static void MainMenu()
        {
            GameObject canvas = Ui("Canvas", null);
            MainMenuController menu = canvas.AddComponent<MainMenuController>();
            // These are the shared lazy assets, so the totals this menu shows come from the same
            // MainMenuManager the Game scene and the pause screen use.
            menu.mainMenuManager = MenuManager;
            menu.ivDetail = Inventory;

            GameObject menuPanel = Ui("MenuPanel", canvas.transform);
            Engine.SetField(menu, "menuPanel", menuPanel);
            Engine.SetField(menu, "cashText", Label("Cash", menuPanel.transform));
            Engine.SetField(menu, "coinsText", Label("Coins", menuPanel.transform));
            // Label sets the text before TypeWritingEffect is added to the same object.
            Label("Title", menuPanel.transform, "Main Menu").gameObject.AddComponent<TypeWritingEffect>();
            Button("Store", menuPanel.transform, "Store").onClick.AddListener(menu.OnStoreButtonClick);
            // The lambda reads AdsManager.Instance when clicked, not while building, so the menu
            // can be built before any AdsManager exists. Index 2 is the Game scene.
            Button("Play", menuPanel.transform, "Play").onClick.AddListener(() => AdsManager.Instance.LoadScene(2));

            // The panel starts inactive while the InAppStore inside it is built active, so the
            // store shows as soon as the panel is opened.
            GameObject storePanel = Ui("StorePanel", canvas.transform, false);
            Engine.SetField(menu, "storePanel", storePanel);
            InAppStore store = Store(storePanel.transform, true);
            // Back calls InAppStore's own handler, not MainMenuController.
            Button("Back", store.transform, "Back").onClick.AddListener(store.OnBackButtonClick);

            MoreGames(canvas.transform, menuPanel.transform);
            DailySpin(canvas.transform, menuPanel.transform);
            // Consent is built active, after the more-games and daily-spin panels, so it draws
            // over them; it has only its privacy-policy button.
            Consent consent = Ui("Consent", canvas.transform).AddComponent<Consent>();
            consent.privayPolicyButton = Button("PrivacyPolicy", consent.transform, "Privacy Policy");

            // A test panel: it opens only when activated.
            AdsTestManager adsTest = Ui("AdsTest", canvas.transform, false).AddComponent<AdsTestManager>();
            // Each public instance method declared on AdsTestManager itself gets a button named
            // after it; DeclaredOnly leaves out the methods inherited from MonoBehaviour. A
            // handler with exactly one parameter is wired with "coin_pack", and any other handler
            // with null.
            foreach (MethodInfo handler in typeof(AdsTestManager).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                // The purchase and price buttons name one of the store's products.
                Engine.Wire(Button(handler.Name, adsTest.transform, handler.Name).onClick, adsTest, handler.Name, handler.GetParameters().Length == 1 ? "coin_pack" : null);
            }
        }

        /// <summary>
        /// The panel is built inactive, and the menu's More Games button only activates it. Its one
        /// link entry is named after the component's Account value at build time and points at the
        /// linked local XML.
        /// </summary>
        private static void MoreGames(Transform canvas, Transform menuPanel)
        {
            GameObject panel = Ui("MoreGames", canvas, false);
            LoadAssets more = panel.AddComponent<LoadAssets>();
            more.LinksData = new[] { new LoadAssets.MoreGame { Name = more.Account.ToString(), URL = MoreGamesUrl } };
            more.Panel = Ui("Panel", panel.transform).GetComponent<RectTransform>();
            more.Cell = Ui("Cell", panel.transform).GetComponent<RectTransform>();
            more.Feature = Ui("Feature", panel.transform).AddComponent<Image>();
            more.Feature.gameObject.AddComponent<Button>().onClick.AddListener(more.OnFeatureClick);
            // The item template is inactive and has an Image and a Button but no listener, while
            // Panel, Cell and Feature are active children.
            more.ItemPrefeb = Ui("Item", panel.transform, false);
            more.ItemPrefeb.AddComponent<Image>();
            more.ItemPrefeb.AddComponent<Button>();
            Button("MoreGamesButton", menuPanel, "More Games").onClick.AddListener(() => panel.SetActive(true));
        }

        /// <summary>
        /// DailySpinManager gets its own root object, apart from the panel. The UI controller and
        /// the bonus controller share the panel object and point at each other; the back link
        /// spinUIController is private, so it is set by reflection.
        /// </summary>
        private static void DailySpin(Transform canvas, Transform menuPanel)
        {
            new GameObject("DailySpinManager").AddComponent<DailySpinManager>();
            GameObject panel = Ui("DailySpin", canvas, false);
            DailySpinUIController spin = panel.AddComponent<DailySpinUIController>();
            spin.refBonus = panel.AddComponent<DailyBonusController>();
            Engine.SetField(spin.refBonus, "spinUIController", spin);
            spin.playBtn = Button("Play", panel.transform, "Play");
            // Three buttons reach the single ButtonPressed handler, each with its own string:
            // "Play", "buySpin" and "Exit", in the case written here.
            Engine.Wire(spin.playBtn.onClick, spin, "ButtonPressed", "Play");
            spin.buyspinBtn = Button("BuySpin", panel.transform, "Buy Spin");
            Engine.Wire(spin.buyspinBtn.onClick, spin, "ButtonPressed", "buySpin");
            Engine.Wire(Button("Exit", panel.transform, "Exit").onClick, spin, "ButtonPressed", "Exit");
            // The reward panel is an inactive child of the spin panel, so it can show only while
            // the spin panel is also active. Its OK button calls rewardOK with no argument.
            spin.rewardPanel = Ui("RewardPanel", panel.transform, false);
            spin.rewardText = Label("RewardText", spin.rewardPanel.transform);
            Engine.Wire(Button("OK", spin.rewardPanel.transform, "OK").onClick, spin, "rewardOK");
            Button("DailySpinButton", menuPanel, "Daily Spin").onClick.AddListener(() => panel.SetActive(true));
        }

        /// <summary>
        /// The in-app store with its item prefab, a group per reward type and three products.
        /// </summary>
        private static InAppStore Store(Transform parent, bool active)
        {
            InAppStore store = Ui("InAppStore", parent, active).AddComponent<InAppStore>();
            // The item template sits inside the store and is inactive. Its Buy button is wired to
            // the template's own InAppItem.Buy.
            InAppItem itemPrefab = Ui("InAppItem", store.transform, false).AddComponent<InAppItem>();
            Engine.SetField(itemPrefab, "titleText", Label("Title", itemPrefab.transform));
            Engine.SetField(itemPrefab, "priceText", Label("Price", itemPrefab.transform));
            Engine.SetField(itemPrefab, "rewardText", Label("Reward", itemPrefab.transform));
            Engine.SetField(itemPrefab, "rewardImage", Picture("RewardImage", itemPrefab.transform));
            Engine.Wire(Button("Buy", itemPrefab.transform, "Buy").onClick, itemPrefab, "Buy");
            Engine.SetField(store, "itemPrefab", itemPrefab);

            // One RewardGroup per reward type the items use, each with its own active child as
            // canvasParent and named after the type, for example "Cash".
            var groups = new List<RewardGroup>();
            foreach (TypeOfReward type in new[] { TypeOfReward.Cash, TypeOfReward.Coin })
            {
                var group = new RewardGroup { type = type, canvasParent = Ui(type + "Group", store.transform) };
                Engine.SetField(group, "name", type.ToString());
                groups.Add(group);
            }
            Engine.SetField(store, "rewardGroups", groups);
            // Each product's typeOfReward has a group above, and each sku appears in StartUp's
            // skus. For example, Cash Pack has defaultPrice 0.99 and a reward of 500 Cash.
            Engine.SetField(store, "items", new List<ItemData>
            {
                new ItemData { title = "Cash Pack", sku = "cash_pack", defaultPrice = 0.99f, reward = 500, typeOfReward = TypeOfReward.Cash, rewardSprite = Blank() },
                new ItemData { title = "Big Cash Pack", sku = "big_cash_pack", defaultPrice = 4.99f, reward = 3000, typeOfReward = TypeOfReward.Cash, rewardSprite = Blank() },
                new ItemData { title = "Coin Pack", sku = "coin_pack", defaultPrice = 1.99f, reward = 50, typeOfReward = TypeOfReward.Coin, rewardSprite = Blank() },
            });
            return store;
        }

        #endregion

        #region Game

        /// <summary>
        /// GameController is filled first with the shared GameData and MenuManager assets. A single
        /// InputControl instance goes to both GameController and UIController. The scene's store is
        /// built inactive and handed to UIController as a GameObject. The helpers then add
        /// missions, screens, dialog, inventory, free cash and the world.
        /// </summary>
        public static void Game()
        {
            var controllerObject = new GameObject("GameController");
            GameController game = controllerObject.AddComponent<GameController>();
            game.inputControl = controllerObject.AddComponent<InputControl>();
            game.gameData = GameData;
            game.menuManager = MenuManager;
            game.fpsPlayer = new GameObject("Player");
            game.fpsPlayer.AddComponent<CollisionDetector>();
            game.fpsPlayer.AddComponent<Collider>();

            GameObject canvas = Ui("Canvas", null);
            game.uiController = canvas.AddComponent<UIController>();
            // The timer label starts inactive with empty text, while the kill count starts active.
            Engine.SetField(game.uiController, "timerText", Label("Timer", canvas.transform, "", false));
            Engine.SetField(game.uiController, "killCountText", Label("KillCount", canvas.transform));
            Engine.SetField(game.uiController, "inputControl", game.inputControl);
            InAppStore store = Store(canvas.transform, false);
            // In this scene the store closes through OnExitButtonClick, where the menu scene's
            // store uses OnBackButtonClick.
            Button("Exit", store.transform, "Exit").onClick.AddListener(store.OnExitButtonClick);
            Engine.SetField(game.uiController, "inAppStore", store.gameObject);

            game.wavesHandler = new GameObject("Waves").AddComponent<WavesHandler>();
            // An inactive, empty holder, handed only to MissionHandler.
            var defaultPickups = new GameObject("DefaultPickups");
            defaultPickups.SetActive(false);

            MissionUIDetail missionUI = Ui("MissionUIDetail", canvas.transform, false).AddComponent<MissionUIDetail>();
            // Each of these four strings is both the child's name and the MissionUIDetail field it
            // is written to.
            foreach (string text in new[] { "timerText", "counterText", "distanceText", "titleText" })
            {
                Engine.SetField(missionUI, text, Label(text, missionUI.transform));
            }
            Engine.SetField(missionUI, "iconImage", Picture("Icon", missionUI.transform));
            // The warning picture is not assigned to any MissionUIDetail field; it only carries
            // its WarningAnimationController.
            Picture("Warning", missionUI.transform).gameObject.AddComponent<WarningAnimationController>();

            Missions(missionUI, defaultPickups);
            Screens(canvas.transform, game);
            Dialog(canvas.transform);
            InventoryPanel(canvas.transform);
            FreeCash(canvas.transform);
            World();
        }

        /// <summary>
        /// The free-cash panel is a prefab: the HUD button opens a new one, and closing destroys it.
        /// </summary>
        private static void FreeCash(Transform canvas)
        {
            // The template sits under an inactive Prefabs holder on the canvas, so the template
            // itself never runs. Panels follow the order of the name list, so Panels[0] is
            // MainPanel and Panels[3] is TapjoyPanel.
            FreeCashPanel cash = Ui("FreeCashPanel", Ui("Prefabs", canvas, false).transform).AddComponent<FreeCashPanel>();
            cash.FreeCashTimeTxt = Label("Time", cash.transform);
            cash.Panels = new[] { "MainPanel", "TimerRewardPanel_No_Timer", "TimerRewardPanel_timer_running", "TapjoyPanel", "VideoCashPanel" }
                .Select(name => Ui(name, cash.transform, false))
                .Select(panel => new FreeCashPanel.PanelSystem { panel = panel, TitleMsg = Label("Title", panel.transform) }).ToArray();
            Transform main = cash.Panels[0].panel.transform;
            Engine.Wire(Button("Collect", main, "Collect").onClick, cash, "CollectTimerReward");
            Engine.Wire(Button("Video", main, "Watch Video").onClick, cash, "VideoRewards");
            Engine.Wire(Button("Offers", main, "Offers").onClick, cash, "TapJoyRewards");
            // Close passes "MainPanel" to ClosePanel. Only the main panel gets buttons here.
            Engine.Wire(Button("Close", main, "Close").onClick, cash, "ClosePanel", "MainPanel");
            // Each click makes a new clone directly under the canvas. The clone is active even
            // though the template is not, because its inactive Prefabs parent is not part of the
            // copy.
            Button("FreeCashButton", canvas, "Free Cash").onClick.AddListener(() => UnityEngine.Object.Instantiate(cash.gameObject, canvas));
            // TapJoy_Controller gets its own root object, apart from the panel.
            new GameObject("Tapjoy").AddComponent<TapJoy_Controller>();
        }

        /// <summary>
        /// One mission of each kind around the player: the sniper lies within the minimum mission
        /// distance, then come the bomb plant, the planted bomb and the hostage.
        /// </summary>
        private static void Missions(MissionUIDetail missionUI, GameObject defaultPickups)
        {
            // MissionHandler is created and filled before any mission is added to its lists.
            MissionHandler handler = new GameObject("MissionHandler").AddComponent<MissionHandler>();
            Engine.SetField(handler, "missionDetail", missionUI);
            Engine.SetField(handler, "defaultPickups", defaultPickups);

            GameObject sniper = WorldObject("SniperEnemy", 0, new Vector3(60f, 0f, 0f), false);
            AddMission(handler, "sniperMissions", "sniperObjects", sniper);

            GameObject plantSpot = WorldObject("BombPlantSpot", 29, new Vector3(150f, 0f, 0f), false);
            // The plant button is an inactive child of the inactive spot, so it stays hidden even
            // once the spot is activated, until the button itself is turned on.
            Engine.SetField(plantSpot.AddComponent<BombPlantingPoint>(), "plantButton", Button("PlantButton", plantSpot.transform, "Plant", false));
            AddMission(handler, "PlantingMission", "bombPlantingSpot", plantSpot);

            GameObject bomb = WorldObject("PlantedBomb", 29, new Vector3(200f, 0f, 0f), false);
            PlantedBombBehaviour planted = bomb.AddComponent<PlantedBombBehaviour>();
            Engine.SetField(planted, "defuseButton", Button("DefuseButton", bomb.transform, "Defuse", false));
            AddMission(handler, "DefusingMission", "bombDefuseSpot", bomb);

            GameObject hostage = WorldObject("Hostage", 0, new Vector3(250f, 0f, 0f), false);
            HostageRescue rescue = hostage.AddComponent<HostageRescue>();
            hostage.AddComponent<Animator>();
            hostage.AddComponent<NavMeshAgent>();
            var particles = new GameObject("Particles");
            particles.transform.SetParent(hostage.transform, false);
            Engine.SetField(rescue, "particleObj", particles);
            // targetPoint is the active HostageExit object, 20 units further along x than the
            // hostage (250 to 270).
            Engine.SetField(rescue, "hasTarget", true);
            Engine.SetField(rescue, "targetPoint", WorldObject("HostageExit", 0, new Vector3(270f, 0f, 0f), true).transform);
            // Only the rescue mission sets missionTime, to 90. AddMission returns the new mission
            // so that its fields can be written here.
            Engine.SetField(AddMission(handler, "rescueMission", "hostageRescues", hostage), "missionTime", 90f);
        }

        // Adds a mission of the list's own kind, as the inspector would, and returns it for its settings.
        private static object AddMission(MissionHandler handler, string listField, string objectsField, GameObject target)
        {
            // The list is a private field found by name, so a wrong name makes GetField return
            // null and the GetValue call throw. The element type is read from the list's first
            // generic argument, so each call creates the kind of mission that the list holds.
            var list = (IList)typeof(MissionHandler).GetField(listField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler);
            // Passing true allows a non-public parameterless constructor to be used.
            object mission = Activator.CreateInstance(list.GetType().GetGenericArguments()[0], true);
            Engine.SetField(mission, objectsField, new List<GameObject> { target });
            // The mission is added after its objects are set; the target is its only entry.
            list.Add(mission);
            return mission;
        }

        /// <summary>
        /// StartMessage is built active and the other screens inactive. GameController receives the
        /// Paused and GameFailed screens by field name.
        /// </summary>
        private static void Screens(Transform canvas, GameController game)
        {
            StartMessage start = Ui("StartMessage", canvas).AddComponent<StartMessage>();
            Engine.SetField(start, "description", Label("Description", start.transform));
            Button startButton = Button("Start", start.transform, "Start");
            startButton.onClick.AddListener(start.StartMission);
            // A second listener, added after StartMission, so it runs after it;
            // MissionHandler.Instance is looked up when the button is clicked.
            startButton.onClick.AddListener(() => MissionHandler.Instance.StartCounter());

            Paused paused = Ui("Paused", canvas, false).AddComponent<Paused>();
            Engine.SetField(paused, "resumeButton", Button("Resume", paused.transform, "Resume"));
            Engine.SetField(paused, "homeButton", Button("Home", paused.transform, "Home"));
            Engine.SetField(paused, "replayButton", Button("Replay", paused.transform, "Replay"));
            Engine.SetField(paused, "menuManager", MenuManager);
            Engine.SetField(paused, "sensitivitySlider", Ui("Sensitivity", paused.transform).AddComponent<Slider>());
            Engine.SetField(paused, "soundImage", Picture("Sound", paused.transform));
            // CustomAd gets its own child and no fields.
            Ui("RectangleAd", paused.transform).AddComponent<CustomAd>();
            Engine.SetField(game, "gamePaused", paused);
            // The HUD Pause button calls GameController.OnGamePaused by name.
            Engine.Wire(Button("Pause", canvas, "Pause").onClick, game, "OnGamePaused");

            GameCompleted completed = Ui("GameCompleted", canvas, false).AddComponent<GameCompleted>();
            Engine.SetField(completed, "popUp", Ui("PopUp", completed.transform).GetComponent<RectTransform>());
            Engine.SetField(completed, "homeButton", Button("Home", completed.transform, "Home"));
            Engine.SetField(completed, "replayButton", Button("Replay", completed.transform, "Replay"));

            GameFailed failed = Ui("GameFailed", canvas, false).AddComponent<GameFailed>();
            // This PopUp is only built, not assigned to a field, unlike GameCompleted's popUp.
            Ui("PopUp", failed.transform);
            Engine.SetField(failed, "homeButton", Button("Home", failed.transform, "Home"));
            Engine.SetField(failed, "replayButton", Button("Replay", failed.transform, "Replay"));
            Engine.SetField(game, "gameFailed", failed);
        }

        /// <summary>
        /// The Dialog component stays on an active object, while its popup child, which holds the
        /// texts, the icon and both buttons, starts inactive.
        /// </summary>
        private static void Dialog(Transform canvas)
        {
            Dialog dialog = Ui("Dialog", canvas).AddComponent<Dialog>();
            GameObject popup = Ui("Popup", dialog.transform, false);
            Engine.SetField(dialog, "popup", popup);
            Engine.SetField(dialog, "titleText", Label("Title", popup.transform));
            Engine.SetField(dialog, "messageText", Label("Message", popup.transform));
            Engine.SetField(dialog, "iconImage", Picture("Icon", popup.transform));
            Engine.SetField(dialog, "yesButton", Button("Yes", popup.transform, "Yes"));
            Engine.SetField(dialog, "noButton", Button("No", popup.transform, "No"));
        }

        private static void InventoryPanel(Transform canvas)
        {
            InventorySystem system = Ui("Inventory", canvas).AddComponent<InventorySystem>();
            Engine.SetField(system, "mainMenuManager", MenuManager);
            Engine.SetField(system, "inventoryDetail", Inventory);
            Engine.SetField(system, "panel", Ui("Items", system.transform).transform);
            // The item template sits under an inactive holder, with its Button and InventoryItem
            // on one object and its texts directly under it. It carries no Details (null).
            GameObject itemPrefab = Ui("InventoryItem", Ui("Prefabs", system.transform, false).transform);
            Button use = itemPrefab.AddComponent<Button>();
            InventoryItem item = InventoryItem(itemPrefab, itemPrefab.transform, null);
            // Wired only after InventoryItem exists, because Wire needs the target component.
            Engine.Wire(use.onClick, item, "Use");
            Engine.SetField(system, "itemPrefab", item);
        }

        /// <summary>
        /// An inventory item with its texts and icon under ui; detail is what it shows (a pickup
        /// keeps its own copy).
        /// </summary>
        public static InventoryItem InventoryItem(GameObject go, Transform ui, Details detail)
        {
            InventoryItem item = go.AddComponent<InventoryItem>();
            // itemDetail is a private object that InventoryItem already holds. It is read back by
            // reflection and its fields are written in place; the field names are used as they
            // stand.
            object itemDetail = typeof(InventoryItem).GetField("itemDetail", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
            Engine.SetField(itemDetail, "titleText", Label("Title", ui));
            Engine.SetField(itemDetail, "ammountText", Label("Amount", ui));
            Engine.SetField(itemDetail, "ammountTitleText", Label("AmountTitle", ui));
            Engine.SetField(itemDetail, "iconImage", Picture("Icon", ui));
            // detail may be null, as it is for the inventory template.
            Engine.SetField(itemDetail, "detail", detail);
            return item;
        }

        /// <summary>
        /// The world around the player: a second game area with its own waves, a key, the pool, and
        /// a health pickup.
        /// </summary>
        private static void World()
        {
            GameArea area = WorldObject("GameArea", 0, new Vector3(0f, 0f, 80f), true).AddComponent<GameArea>();
            GameObject areaWaves = WorldObject("AreaWaves", 0, new Vector3(0f, 0f, 90f), false);
            // The area's own WavesHandler sits on an inactive object 10 units beyond the area, so
            // it does not run until that object is activated.
            Engine.SetField(area, "handler", areaWaves.AddComponent<WavesHandler>());

            GameObject key = WorldObject("Key", 31, new Vector3(10f, 0f, 0f), true);
            // KeySystem gets the button's GameObject rather than the Button, and the button starts
            // inactive.
            Engine.SetField(key.AddComponent<KeySystem>(), "button", Button("KeyButton", key.transform, "Open", false).gameObject);
            // The pool gets only its collider and layer; no component is added.
            WorldObject("Pool", 31, new Vector3(-20f, 0f, 0f), true);

            GameObject pickUp = WorldObject("HealthPickUp", 30, new Vector3(0f, 0f, 10f), true);
            PickUpItem pickUpItem = pickUp.AddComponent<PickUpItem>();
            GameObject pickUpUI = Ui("PickUpUI", pickUp.transform, false);
            Engine.SetField(pickUpItem, "pickUpUI", pickUpUI);
            Engine.SetField(pickUpItem, "pickUpButton", Button("PickUp", pickUpUI.transform, "Pick Up"));
            // A separate Details record from the shared inventory's Health entry, with
            // isWatchVideo left false, so a change to either record leaves the other unchanged.
            Details health = Entry(InventoryType.Health, InventoryGroup.Kits, 20, 50, "HP");
            // The pickup's InventoryItem sits on the pickup object itself, while its texts and
            // icon go under the inactive pickUpUI.
            Engine.SetField(pickUpItem, "inventoryItem", InventoryItem(pickUp, pickUpUI.transform, health));
        }

        #endregion

        #region Building blocks

        // Writes a shipped file of this folder with its {folder} links made for the folder.
        private static string Linked(string name)
        {
            // TrimEnd removes a trailing '/' so that the links get no doubled slash; "/app/"
            // becomes "/app".
            string folder = AppContext.BaseDirectory.TrimEnd('/');
            string path = Path.Combine(folder, "linked-" + name);
            // Overwrites linked-<name> on every call. The source file must exist in the folder, or
            // ReadAllText throws.
            File.WriteAllText(path, File.ReadAllText(Path.Combine(folder, name)).Replace("{folder}", folder));
            return path;
        }

        /// <summary>
        /// A blank placeholder for the art.
        /// </summary>
        public static Sprite Blank()
        {
            // Each call makes a new 300 by 300 texture and sprite, with its pivot at the
            // bottom-left corner (Vector2.zero).
            return Sprite.Create(new Texture2D(300, 300), new Rect(0, 0, 300, 300), Vector2.zero);
        }

        /// <summary>
        /// Parents before setting activity, and with worldPositionStays false so that local values
        /// stay as created. A null parent leaves the object at the root, which is how the canvases
        /// are built.
        /// </summary>
        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "", bool active = true)
        {
            Text label = Ui(name, parent, active).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Picture(string name, Transform parent)
        {
            Image image = Ui(name, parent).AddComponent<Image>();
            image.sprite = Blank();
            return image;
        }

        /// <summary>
        /// The caption is a child Text named "Text" that is always built active, so only the button
        /// object's own active flag hides the button.
        /// </summary>
        public static Button Button(string name, Transform parent, string text, bool active = true)
        {
            Button button = Ui(name, parent, active).AddComponent<Button>();
            Label("Text", button.transform, text);
            return button;
        }

        /// <summary>
        /// An object in the world with a trigger collider, on a layer that CollisionDetector reads.
        /// </summary>
        public static GameObject WorldObject(string name, int layer, Vector3 position, bool active)
        {
            // The layer is set in the initializer, before the Collider is added. The object has no
            // parent, so its position is the world position.
            var go = new GameObject(name) { layer = layer };
            go.AddComponent<Collider>();
            go.transform.position = position;
            // Activity is set last, so an object passed false is built complete but stays dormant.
            go.SetActive(active);
            return go;
        }

        #endregion
    }
}
