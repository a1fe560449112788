/*
 * Builds every prefab of the game scene in code, each a new object with its components added and
 * wired and every picture set to one shared blank sprite. Agents get a display branch with the
 * body and its animator, sound event paths, inventory, outfit and a camera-facing canvas with
 * health, mood, messages and a loot pin. Buildings get one child per level from a table of
 * capacities and workers, work positions, an indicator canvas and a per-type script chosen by a
 * switch. Smaller builders make resource piles, loot, map chunks, trees, rocks and effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The prefabs of the game scene: villagers and creatures, buildings, resource piles, loot and effects.
// Each is a plain object with its real components; the art is blank.
public static class GameScenePrefabs
{
    static Sprite blank;

    // One blank sprite stands for every picture of the game.
    public static Sprite Blank()
    {
        // Unity's overloaded equality also treats a destroyed sprite as null, so a blank that was
        // destroyed is made again on the next call.
        if (blank == null)
        {
            // A 1x1 texture over its whole rect, with the pivot at its bottom-left corner.
            blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            blank.name = "Blank";
        }
        return blank;
    }

    public static Sprite[] Blanks(int count)
    {
        // Every slot holds the same cached sprite. A count of zero gives an empty array.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Blank();
        }
        return sprites;
    }

    public static Image Img(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        // The RectTransform makes the node a UI element placed by its parent canvas, as opposed to
        // a plain scene transform.
        go.AddComponent<RectTransform>();
        Image image = go.AddComponent<Image>();
        image.sprite = Blank();
        return image;
    }

    public static SpriteRenderer SpriteNode(string name, Transform parent)
    {
        SpriteRenderer renderer = Add<SpriteRenderer>(name, parent);
        renderer.sprite = Blank();
        return renderer;
    }

    static Canvas WorldCanvas(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<RectTransform>();
        Canvas canvas = go.AddComponent<Canvas>();
        // World space puts the canvas in the scene at its parent's position, so it moves with the
        // agent or building it belongs to.
        canvas.renderMode = RenderMode.WorldSpace;
        return canvas;
    }

    // A world-space canvas over a villager or a building: it turns to the camera and keeps its size on screen as the camera zooms.
    static void FaceCamera(GameObject canvas)
    {
        canvas.AddComponent<CameraFacingBillboard>();
        canvas.AddComponent<ScaleWithCameraZoom>();
    }

    // The pictures of the villagers' portraits: enough of each for every look an outfit can have.
    public static ProfilePictureData ProfilePictures()
    {
        // Each of the eight arrays gets Looks entries, so an index picked for an outfit also finds
        // a portrait sprite.
        ProfilePictureData data = ScriptableObject.CreateInstance<ProfilePictureData>();
        data.maleBodySprites = Blanks(Looks);
        data.maleHairSprites = Blanks(Looks);
        data.maleClotheSprites = Blanks(Looks);
        data.mustacheSprites = Blanks(Looks);
        data.beardSprites = Blanks(Looks);
        data.femaleBodySprites = Blanks(Looks);
        data.femaleHairSprites = Blanks(Looks);
        data.femaleClotheSprites = Blanks(Looks);
        return data;
    }

    // The number of hair styles, bodies and clothes of each kind.
    public const int Looks = 3;

    public static AgentProfilePicture Portrait(Transform parent, ProfilePictureData data)
    {
        // The layers are added in drawing order: a later sibling in a UI canvas draws over an
        // earlier one, so hair, mustache and beard cover the body and clothes over the background.
        GameObject go = Panel("Portrait", parent, true);
        AgentProfilePicture portrait = go.AddComponent<AgentProfilePicture>();
        portrait.data = data;
        portrait.bg = Img("Background", go.transform);
        portrait.body = Img("Body", go.transform);
        portrait.clothes = Img("Clothes", go.transform);
        portrait.hair = Img("Hair", go.transform);
        portrait.mustache = Img("Mustache", go.transform);
        portrait.beard = Img("Beard", go.transform);
        portrait.bodyF = Img("BodyF", go.transform);
        portrait.clothesF = Img("ClothesF", go.transform);
        portrait.hairF = Img("HairF", go.transform);
        return portrait;
    }

    //------------------------------------------agents------------------------------------------

    public static AIAgent Agent(AgentType type, ProfilePictureData pictures)
    {
        // Returns the agent component. Callers reach the object through it.
        GameObject go = Prefab(type.ToString());
        AIAgent agent = go.AddComponent<AIAgent>();
        agent.myType = type;

        // Display holds everything visible. Body under it is what gets flipped, and the sprite and
        // animator hang from Body.
        agent.display = Node("Display", go.transform);
        agent.characterToFlip = Node("Body", agent.display.transform).transform;
        agent.myAnimator = agent.characterToFlip.gameObject.AddComponent<Animator>();
        SpriteNode("Sprite", agent.characterToFlip);

        // Every sound path is the type's name between a shared prefix and the sound's name, e.g.
        // ending in "/Attack" for the attack sound.
        string sounds = "event:/Characters/" + type + "/";
        agent.mySound = go.AddComponent<AgentSound>();
        agent.mySound.attackSoundPath = sounds + "Attack";
        agent.mySound.damageSoundPath = sounds + "Damage";
        agent.mySound.happySoundPath = sounds + "Happy";
        agent.mySound.hungrySoundPath = sounds + "Hungry";
        agent.mySound.tiredSoundPath = sounds + "Tired";
        agent.mySound.scaredSoundPath = sounds + "Scared";
        agent.mySound.greetingSounfPath = sounds + "Greeting";
        agent.mySound.speechSoundPath = sounds + "Speech";

        // The canvas hangs from Display, not from Body, so flipping the body does not mirror the
        // health bar, mood icons, message box or pin.
        Canvas canvas = WorldCanvas("AgentCanvas", agent.display.transform);
        FaceCamera(canvas.gameObject);
        agent.myStats = go.AddComponent<WorkerStats>();
        agent.myStats.healthBar = Add<Slider>("HealthBar", canvas.transform);
        // Add gives a plain node, so the RectTransform is added by hand to place the mood icons on
        // the canvas. The same holds for the message box and the pin below.
        AgentCanvas mood = Add<AgentCanvas>("Mood", canvas.transform);
        mood.gameObject.AddComponent<RectTransform>();
        mood.hunger1 = Img("Hungry", mood.transform);
        mood.energy1 = Img("Tired", mood.transform);
        mood.happy1 = Img("Happy", mood.transform);
        mood.scared = Img("Scared", mood.transform);
        // The mood panel is reached only through the stats component, as its SpeechBox.
        agent.myStats.SpeechBox = mood;

        agent.myInventory = Inventory(go, agent.characterToFlip);
        agent.myOutfit = Outfit(go, agent.characterToFlip);

        MessageBox box = Add<MessageBox>("MessageBox", canvas.transform);
        box.gameObject.AddComponent<RectTransform>();
        box.msgText = Label("Message", box.transform);
        box.speakerText = Label("Speaker", box.transform);
        // The message box's portrait is built from the same picture data passed in for every
        // agent.
        box.portrait = Portrait(box.transform, pictures);
        // A click anywhere on the box calls the box's own OnClick.
        box.gameObject.AddComponent<Button>().onClick.AddListener(box.OnClick);
        agent.box = box;

        LootPin pin = Add<LootPin>("Pin", canvas.transform);
        pin.gameObject.AddComponent<RectTransform>();
        pin.ring = Img("Ring", pin.transform);
        pin.lootIcon = Img("LootIcon", pin.transform);
        pin.frame = Img("Frame", pin.transform);
        pin.dot = Img("Dot", pin.transform);
        pin.levelObj = Img("Level", pin.transform).gameObject;
        pin.levelUpObj = Img("LevelUp", pin.transform).gameObject;
        pin.talkObj = Img("Talk", pin.transform).gameObject;
        pin.crippledObj = Img("Crippled", pin.transform).gameObject;
        // The pin's Button sends clicks to the pin's OnClick, in the same way as the message box.
        pin.gameObject.AddComponent<Button>().onClick.AddListener(pin.OnClick);
        agent.pin = pin;
        return agent;
    }

    static AgentInventory Inventory(GameObject go, Transform body)
    {
        AgentInventory inventory = go.AddComponent<AgentInventory>();
        // The cart slot is a child of the body, so it follows the body when it flips.
        inventory.cartComponent = Add<StorageSlot>("Cart", body);
        inventory.spearComponent = Weapon("ThrownSpear", go.transform, body);
        inventory.arrowComponent = Weapon("Arrow", go.transform, body);
        Transform carried = Node("Carried", body).transform;
        // One hidden sprite per resource, stored at the index equal to the enum value. So
        // resourcesOnCharacter must already be long enough for the largest Resource value.
        foreach (Resource r in Enum.GetValues(typeof(Resource)))
        {
            GameObject pile = SpriteNode(r.ToString(), carried).gameObject;
            pile.SetActive(false);
            inventory.resourcesOnCharacter[(int)r] = pile;
        }
        Transform items = Node("Items", body).transform;
        List<ItemObject> possible = new List<ItemObject>();
        foreach (Item item in Enum.GetValues(typeof(Item)))
        {
            // Item.None is the empty hand and gets no object, so possibleItems has one entry fewer
            // than the Item enum and keeps the enum's order.
            if (item == Item.None)
            {
                continue;
            }
            ItemObject itemObject = new ItemObject();
            itemObject.iName = item;
            itemObject.iObj = SpriteNode(item.ToString(), items).gameObject;
            itemObject.iObj.SetActive(false);
            possible.Add(itemObject);
        }
        inventory.possibleItems = possible.ToArray();
        return inventory;
    }

    // A thrown weapon: it flies from the hand to the target.
    static Spear Weapon(string name, Transform parent, Transform body)
    {
        // The weapon itself hangs from the agent's root, while its in-hand marker hangs from the
        // body. The marker therefore follows the flip and the flying object does not. Spear and
        // arrow both use this Spear component.
        Spear spear = Add<Spear>(name, parent);
        spear.obj = SpriteNode("Object", spear.transform).transform;
        // The trail sits on the moving object, so the trail follows the object as it moves.
        spear.trail = spear.obj.gameObject.AddComponent<TrailRenderer>();
        spear.inHandPosition = Node(name + "InHand", body).transform;
        return spear;
    }

    static AgentCustomization Outfit(GameObject go, Transform body)
    {
        // Eight lists of Looks objects each, all direct children of the body, named e.g. Hair0,
        // Hair1, Hair2.
        AgentCustomization outfit = go.AddComponent<AgentCustomization>();
        outfit.hairs = LookObjects("Hair", body);
        outfit.body = LookObjects("BodyType", body);
        outfit.upper = LookObjects("Upper", body);
        outfit.moustache = LookObjects("Moustache", body);
        outfit.beard = LookObjects("Beard", body);
        outfit.femaleHairs = LookObjects("FemaleHair", body);
        outfit.femaleBody = LookObjects("FemaleBody", body);
        outfit.femaleUpper = LookObjects("FemaleUpper", body);
        return outfit;
    }

    static List<GameObject> LookObjects(string name, Transform body)
    {
        List<GameObject> looks = new List<GameObject>();
        for (int i = 0; i < Looks; i++)
        {
            looks.Add(SpriteNode(name + i, body).gameObject);
        }
        return looks;
    }

    //------------------------------------------buildings------------------------------------------

    // What a level gives: the capacity of a home or a store, the output of a workshop; and who works there.
    struct LevelData
    {
        /// <summary>
        /// Parallel arrays with one entry per level. The length of effectiveness sets how many
        /// levels a building has, so maxWorkers must be at least as long.
        /// </summary>
        public int[] effectiveness;
        public int[] maxWorkers;

        public LevelData(int[] effectivenessArg, int[] maxWorkersArg)
        {
            effectiveness = effectivenessArg;
            maxWorkers = maxWorkersArg;
        }
    }

    static LevelData Levels(Building type)
    {
        // Bonfire, road, bridge and den have a single level that does nothing and takes no
        // workers. Every other type has three levels.
        switch (type)
        {
            case Building.Bonfire:
            case Building.Road:
            case Building.Bridge:
            case Building.Den:
                return new LevelData(new[] { 0 }, new[] { 0 });
            case Building.Hut:
                return new LevelData(new[] { 3, 5, 7 }, new[] { 0, 0, 0 });
            case Building.Storehouse:
                return new LevelData(new[] { 100, 200, 400 }, new[] { 0, 0, 0 });
            case Building.Treasury:
                return new LevelData(new[] { 20, 50, 100 }, new[] { 0, 0, 0 });
            case Building.Logging_Camp:
            case Building.Hunting_Lodge:
                return new LevelData(new[] { 20, 40, 60 }, new[] { 2, 3, 4 });
            case Building.Barracks:
                return new LevelData(new[] { 3, 4, 5 }, new[] { 3, 4, 5 });
            case Building.Guard_Tower:
                // The tower's output is zero at every level. Only its guard count grows: 1, 2,
                // then 2.
                return new LevelData(new[] { 0, 0, 0 }, new[] { 1, 2, 2 });
            case Building.Trading_Dock:
                return new LevelData(new[] { 1, 2, 3 }, new[] { 3, 4, 5 });
            default:
                // workshops and training grounds: the pieces made at once
                return new LevelData(new[] { 5, 8, 12 }, new[] { 2, 3, 4 });
        }
    }

    static ResourceQuantity[] UpgradeCost(int level)
    {
        // The index of the first level is 0, and that level costs nothing.
        if (level == 0)
        {
            return new ResourceQuantity[0];
        }
        ResourceQuantity wood = new ResourceQuantity();
        wood.rName = Resource.Wood;
        // The cost grows linearly with the index: level index 1 costs 20 wood and 10 brick, index
        // 2 costs 40 wood and 20 brick.
        wood.rQuantity = 20 * level;
        ResourceQuantity brick = new ResourceQuantity();
        brick.rName = Resource.Brick;
        brick.rQuantity = 10 * level;
        return new[] { wood, brick };
    }

    static ProductionRequirements Requirement(Resource type, int quantity)
    {
        ProductionRequirements requirement = new ProductionRequirements();
        requirement.requiredResource = type;
        requirement.requiredQuantity = quantity;
        return requirement;
    }

    public static BuildingInstance BuildingPrefab(Building type, BuildingDetails details)
    {
        GameObject go = Prefab(type.ToString());
        BuildingInstance building = go.AddComponent<BuildingInstance>();
        building.myType = type;

        building.constructionSite = SpriteNode("ConstructionSite", go.transform).gameObject;
        building.smokeParticles = new[] { Add<ParticleSystem>("Smoke", go.transform) };

        LevelData data = Levels(type);
        // One child per level, named Level1, Level2, and so on. Each has its own sprite,
        // particles, animator and the cost from UpgradeCost of its index.
        building.levels = new BuildingLevel[data.effectiveness.Length];
        for (int i = 0; i < building.levels.Length; i++)
        {
            BuildingLevel level = Add<BuildingLevel>("Level" + (i + 1), go.transform);
            SpriteNode("Sprite", level.transform);
            level.effectiveness = data.effectiveness[i];
            level.maxWorkers = data.maxWorkers[i];
            level.upgradeRequirementsLevel = UpgradeCost(i);
            level.usageParticles = new[] { Add<ParticleSystem>("Usage", level.transform) };
            level.finishWorkParticles = new[] { Add<ParticleSystem>("FinishWork", level.transform) };
            level.workAnimator = level.gameObject.AddComponent<Animator>();
            building.levels[i] = level;
        }

        building.entryPos = Node("Entry", go.transform).transform;
        // The entry lies one unit in front of the building, behind the row of work positions at z
        // -0.5.
        building.entryPos.localPosition = new Vector3(0f, 0f, -1f);
        // There are as many work positions as the last level's worker count, and at least one. A
        // hut, whose counts are all 0, gets one. A logging camp, with 4 at its top level, gets
        // four at x 0, 0.5, 1.0 and 1.5.
        building.workPositions = new Transform[Mathf.Max(1, data.maxWorkers[data.maxWorkers.Length - 1])];
        for (int i = 0; i < building.workPositions.Length; i++)
        {
            building.workPositions[i] = Node("WorkPosition" + (i + 1), go.transform).transform;
            building.workPositions[i].localPosition = new Vector3(i * 0.5f, 0f, -0.5f);
        }

        building.SpeechBox = BuildingCanvas(go.transform);
        // The per-type script is added last, after the levels and the canvas exist.
        Script(type, go, details);
        return building;
    }

    static BuildingCanvas BuildingCanvas(Transform parent)
    {
        Canvas canvas = WorldCanvas("BuildingCanvas", parent);
        FaceCamera(canvas.gameObject);
        BuildingCanvas box = canvas.gameObject.AddComponent<BuildingCanvas>();
        // The health bar sits beside the indicator. All the icons and fills are children of the
        // indicator, which carries the click button.
        box.indicator = Node("Indicator", canvas.transform).transform;
        box.healthBar = Add<Slider>("HealthBar", canvas.transform);
        box.dot = Img("Dot", box.indicator);
        box.frame = Img("Frame", box.indicator);
        box.hammerFill = Img("HammerFill", box.indicator);
        box.resourceFill = Img("ResourceFill", box.indicator);
        box.maxCapacityIcon = Img("MaxCapacity", box.indicator).gameObject;
        box.workerIcon = Img("Worker", box.indicator).gameObject;
        box.constructIcon = Img("Construct", box.indicator).gameObject;
        box.resourceIcon = Img("Resource", box.indicator).gameObject;
        box.pauseIcon = Img("Pause", box.indicator).gameObject;
        box.indicator.gameObject.AddComponent<Button>().onClick.AddListener(box.OnClick);
        return box;
    }

    // The building script of each kind of building.
    static void Script(Building type, GameObject go, BuildingDetails details)
    {
        // A type with no case below gets no building script, only the shared parts built in
        // BuildingPrefab.
        switch (type)
        {
            case Building.Bonfire:
                BonfireBuilding bonfire = go.AddComponent<BonfireBuilding>();
                bonfire.fire = SpriteNode("Fire", go.transform).transform;
                Light light = Add<Light>("FireLight", bonfire.fire);
                LightFlicker flicker = light.gameObject.AddComponent<LightFlicker>();
                flicker.mLight = light;
                // The light flickers between 0.8 and 1.2 and, by its field names, is dimmed to 0.2
                // to 0.4 by day.
                flicker.minIntensity = 0.8f;
                flicker.maxIntensity = 1.2f;
                flicker.minDayIntensity = 0.2f;
                flicker.maxDayIntensity = 0.4f;
                break;
            case Building.Hut:
            case Building.Barracks:
                go.AddComponent<HutBuilding>();
                break;
            case Building.Storehouse:
            case Building.Treasury:
            case Building.Logging_Camp:
            case Building.Hunting_Lodge:
                ResourceStorageBuilding storage = go.AddComponent<ResourceStorageBuilding>();
                storage.storageSlotParent = Node("StorageSlots", go.transform).transform;
                // One slot per cell of the footprint, laid out in rows of xSize with integer
                // division. With xSize 3, slot index 5 sits at x 2, z 1. A zero size gives no
                // slots.
                for (int i = 0; i < details.xSize * details.ySize; i++)
                {
                    StorageSlot slot = Add<StorageSlot>("Slot" + (i + 1), storage.storageSlotParent);
                    slot.transform.localPosition = new Vector3(i % details.xSize, 0.2f, i / details.xSize);
                }
                break;
            case Building.Road:
            case Building.Bridge:
                go.AddComponent<RoadAndBridgeBuilding>();
                break;
            case Building.Farm:
                // The farm passes no requirements, so it produces food from work alone: 20 work
                // per unit.
                Production(go, Resource.Food, 20);
                Add<FarmWheelRotation>("Wheel", go.transform);
                break;
            case Building.Brickyard:
                // Each brick takes 30 work and needs 2 wood.
                Production(go, Resource.Brick, 30, Requirement(Resource.Wood, 2));
                break;
            case Building.Winery:
                Production(go, Resource.Wine, 30, Requirement(Resource.Food, 3));
                break;
            case Building.Tannery:
                Production(go, Resource.Leather, 25, Requirement(Resource.Skin, 2));
                break;
            case Building.Carpenter_Workshop:
            case Building.Shipyard:
                // The carpenter's workshop and the shipyard share one script, and it gets no extra
                // setup.
                go.AddComponent<CarpentersWorshop>();
                break;
            case Building.Trading_Dock:
                DockBuilding dock = go.AddComponent<DockBuilding>();
                dock.shipDockedPosition = Node("ShipDocked", go.transform).transform;
                dock.shipDockedPosition.localPosition = new Vector3(-2f, 0f, 0f);
                // The ship's x runs from -20 at time 0 to -2 at time 1, which matches the docked
                // position's x.
                dock.shipX = new AnimationCurve(new Keyframe(0f, -20f), new Keyframe(1f, -2f));
                dock.trandingShipInstance = SpriteNode("TradingShip", go.transform).transform;
                break;
            case Building.Guard_Tower:
                go.AddComponent<GuardTower>();
                break;
            case Building.Archery_Range:
                // Each training ground pairs a skill with the attribute it requires and with the
                // resource it uses up.
                Training(go, Skills.Sharpshooter, Attributes.Agility, Requirement(Resource.Wood, 2));
                break;
            case Building.Sparring_Ground:
                Training(go, Skills.Cleave, Attributes.Strength, Requirement(Resource.Food, 2));
                break;
            case Building.Alchemy_Lab:
                Training(go, Skills.Identify, Attributes.Intelligence, Requirement(Resource.Wine, 1));
                break;
            case Building.Den:
                SpawnTitan titan = go.AddComponent<SpawnTitan>();
                // Spawning needs one SunStone.
                titan.requiredResource = Resource.SunStone;
                titan.requiredQuantity = 1;
                titan.spawnPosition = Node("SpawnPosition", go.transform).transform;
                titan.spawnParticles = new[] { Add<ParticleSystem>("SpawnParticles", go.transform) };
                titan.spawnSound = "event:/Buildings/SummonTitan";
                titan.spawnAvailableIndicator = SpriteNode("SpawnAvailable", go.transform).gameObject;
                break;
        }
    }

    static void Production(GameObject go, Resource toProduce, int work, params ProductionRequirements[] requirements)
    {
        ResourceProductionBuilding production = go.AddComponent<ResourceProductionBuilding>();
        production.toProduce = toProduce;
        production.requiredResources = requirements;
        production.workRequiredToProduceOne = work;
        // With no requirements, nextRequiredResource keeps whatever value the component already
        // had.
        if (requirements.Length > 0)
        {
            production.nextRequiredResource = requirements[0].requiredResource;
        }
    }

    static void Training(GameObject go, Skills skill, Attributes attribute, ProductionRequirements requirement)
    {
        TrainingBuilding training = go.AddComponent<TrainingBuilding>();
        training.skillTraining = skill;
        // Every training building uses Cripple as its negative skill and takes 30 work per
        // trainee.
        training.negetiveSkill = Skills.Cripple;
        training.requiredAttributes = attribute;
        training.requiredResources = requirement;
        training.workRequiredToTrainOne = 30;
    }

    //------------------------------------------resources, loot, effects------------------------------------------

    // A pile of one resource: one object per unit a storage slot shows.
    public static ResourceInstance ResourcePile(Resource type)
    {
        GameObject go = Prefab("Pile" + type);
        ResourceInstance pile = go.AddComponent<ResourceInstance>();
        pile.myType = type;
        // as many units as a storage slot holds
        pile.objects = new GameObject[12];
        for (int i = 0; i < pile.objects.Length; i++)
        {
            pile.objects[i] = SpriteNode("Unit" + (i + 1), go.transform).gameObject;
        }
        return pile;
    }

    public static DropItem Loot()
    {
        DropItem drop = Prefab("DropItem").AddComponent<DropItem>();
        drop.icon = SpriteNode("Icon", drop.transform);
        return drop;
    }

    public static DropResource DroppedResource()
    {
        // Only the component is added. Nothing is added for the picture.
        return Prefab("DropResource").AddComponent<DropResource>();
    }

    public static MapChunk Chunk()
    {
        MapChunk chunk = Prefab("MapChunk").AddComponent<MapChunk>();
        // The chunk's ground is a single blank sprite child.
        SpriteNode("Ground", chunk.transform);
        return chunk;
    }

    public static GameObject Tree()
    {
        GameObject tree = Prefab("Tree");
        SpriteNode("Sprite", tree.transform);
        return tree;
    }

    public static GameObject Rock()
    {
        GameObject rock = Prefab("Rock");
        SpriteNode("Sprite", rock.transform);
        return rock;
    }

    public static FloatingText FloatingTextPrefab()
    {
        GameObject go = Prefab("FloatingText");
        go.AddComponent<RectTransform>();
        // Unlike the agent and building canvases, this canvas gets no billboard or zoom scaling.
        go.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        FloatingText text = go.AddComponent<FloatingText>();
        // The CanvasGroup gives the text, together with its icon, a shared alpha that the
        // FloatingText can reach through canvasGroup.
        text.canvasGroup = go.AddComponent<CanvasGroup>();
        text.txt = Label("Text", go.transform);
        text.img = Img("Icon", go.transform);
        return text;
    }

    public static SpriteRenderer[] BloodSplashes()
    {
        SpriteRenderer[] splashes = new SpriteRenderer[3];
        for (int i = 0; i < splashes.Length; i++)
        {
            // Three separate prefabs, each a bare object with the renderer on its root rather than
            // on a child.
            splashes[i] = Prefab("BloodSplash" + (i + 1)).AddComponent<SpriteRenderer>();
            splashes[i].sprite = Blank();
        }
        return splashes;
    }

    public static SpriteRenderer BloodStain()
    {
        // Like the splashes, the stain's renderer sits on the root object.
        SpriteRenderer stain = Prefab("BloodOnGround").AddComponent<SpriteRenderer>();
        stain.sprite = Blank();
        return stain;
    }

    public static VectorDisplay Vector()
    {
        VectorDisplay display = Prefab("VectorDisplay").AddComponent<VectorDisplay>();
        // The arrow is a blank sprite child that the VectorDisplay reaches through its arrow
        // field.
        display.arrow = SpriteNode("Arrow", display.transform).gameObject;
        return display;
    }
}
