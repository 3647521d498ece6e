/*
 * Builds a side-scrolling world out of biome segments laid end to end along one shared height map,
 * and saves or restores it. Start either reads save.xml through LoadGame or generates a new biome
 * order, height map and terrain, places the player and switches biomes off. Each frame Update
 * switches on the biomes around the player, advances a day/night light cycle and, in normal mode,
 * respawns a dead player. SaveGame gathers objects by tag from the World's direct children and
 * from each biome's children, tags each record with a biome index, and writes XML. InitLoadedData
 * later hands each biome back the records carrying its own index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class World : MonoBehaviour
{
    /// <summary>
    /// Mirrors gameMode &gt; 0 once Start has run.
    /// </summary>
    private bool gameModeNormal;
    /// <summary>
    /// One height per tile column. The same array is handed to every biome, so each biome's
    /// GenerateHeightMap writes its own column range into it, and GenerateEdges then reads all of
    /// it.
    /// </summary>
    public static int[] HeightMap;

    /// <summary>
    /// Rebuilt in Start and sorted by StartIndex, so neighbouring indices are neighbouring biomes
    /// on the map, which SetBiomActive depends on.
    /// </summary>
    public GenerateTerrain[] Bioms;

    /// <summary>
    /// Indexed like BiomTemplates. GenerateBoimsOrder places template i this many times on each
    /// side of the middle. A value below 1 makes Start swap that template for template 0.
    /// </summary>
    public int[] BiomsMaxCount;

    public GameObject[] BiomTemplates;

    /// <summary>
    /// Divides WorldWidth to give the number of biomes for a new world, e.g. 400 / 40 gives 10.
    /// </summary>
    public int BiomMiddleWidth;

    public int WorldWidth;

    /// <summary>
    /// 0 means hardcore and anything above 0 means normal. It comes from the "normal" PlayerPrefs
    /// key written by StartNormal or StartHardCore.
    /// </summary>
    public int gameMode=0;

    private Light _lite;
    public GameObject Player;

    public PapperDollItem[] LazyPapperDollItems;
    public InvenotryItem[] LazyInvenotryItems;


    /// <summary>
    /// Seconds of game time. It drives the light cycle and is stored as GameTime.
    /// </summary>
    public float timeSinceStart;
    protected bool IsGameLoad;
    /// <summary>
    /// Converts a tile column to world x, so column 10 sits at x = 12.8.
    /// </summary>
    public static float TileWidth = 1.28f;

    public static float TileHeight = 1.28f;

    /// <summary>
    /// Template index for each biome slot, taken from the save or from GenerateBoimsOrder. SaveGame
    /// writes it back slot by slot.
    /// </summary>
    private int[] _biomsOrder;

    private  SaveData _save = null;

    /// <summary>
    /// Shared item catalogue. It starts as recipe results and is extended with one entry per new
    /// ResourceType from biome loot.
    /// </summary>
    public static List<InvenotryItem> Items;

    /// <summary>
    /// Set only by GenerateBoimsOrder, and read only in the new-game branches of Start.
    /// </summary>
    private int _middleBiom;
    /// <summary>
    /// Fills Items with recipe results at construction, before Start appends loot to the same list.
    /// </summary>
    public World()
    {
        FillReceptItem();
    }
    /// <summary>
    /// Does nothing when save.xml is absent, which leaves IsGameLoad false and _biomsOrder null so
    /// that Start builds a new world.
    /// </summary>
    private void LoadGame()
    {
        if (System.IO.File.Exists(Application.persistentDataPath  +"\\save.xml"))
        {
            var serializer = new XmlSerializer(typeof (SaveData));
            var stream = new System.IO.FileStream(Application.persistentDataPath  + "\\save.xml", System.IO.FileMode.Open);
            // With no resolver, external references in the file are not fetched.
            var reader = System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { XmlResolver = null });
            try
            {
                _save = serializer.Deserialize(reader) as SaveData;
            }
            finally
            {
                // Closes the file even when deserialisation throws; the exception still leaves
                // LoadGame and Start.
                stream.Close();
            }
            // Keeps the saved slot order, so Start can pair slot i with BiomMap[i].
            _biomsOrder = _save.BiomMap.Select(c => c.Index).ToArray();
            
            World.HeightMap = _save.HeightMap;
            timeSinceStart = _save.GameTime;
            IsGameLoad = true;
        }
    }

    /// <summary>
    /// Replaces the list with the result of every BiomBuilder.ReceptLoot recipe, sorted by
    /// ResourceType.
    /// </summary>
    static private void FillReceptItem()
    {
        Items = BiomBuilder.ReceptLoot.Select(c => c.Recept.Result).OrderBy(c => c.ResourceType).ToList();
    }
    // Use this for initialization
    void Start()
    {
        // With no stored key the game runs in hardcore mode (0).
        gameMode = PlayerPrefs.HasKey("normal") ? PlayerPrefs.GetInt("normal") : 0;
        gameModeNormal = gameMode > 0;
         LoadGame();
        _lite = GetComponentInChildren<Light>();
        // Uses integer division for a new world, so 100 / 30 gives 3 biomes.
        var countOfBioms = IsGameLoad ? _save.BiomMap.Length : WorldWidth/ BiomMiddleWidth;
        Bioms = new GenerateTerrain[countOfBioms];

        this.FillItemsFromBioms();

        if (!IsGameLoad)
        {
            // A new world starts with all heights at zero; each biome fills its columns inside the
            // loop below.
            HeightMap = new int[WorldWidth];
        }
        if (_biomsOrder == null)
        {
            this.GenerateBoimsOrder(countOfBioms);
        }

        for(int i=0;i<countOfBioms;i++)
        {
            var templateIndex = _biomsOrder[i];
            if(BiomsMaxCount[templateIndex]<1){templateIndex = 0;}

            GameObject biomObject = Instantiate(this.BiomTemplates[templateIndex]);
            biomObject.transform.parent =this.transform;
            GenerateTerrain createdBiom = biomObject.GetComponent<GenerateTerrain>();
            // The width is drawn from [Width/2, Width) and then rounded up to an even number. For
            // a template Width of 20 a draw of 13 becomes 14. A loaded game still makes the draw
            // but uses the saved width instead.
            int width = UnityEngine.Random.Range(createdBiom.Width / 2, createdBiom.Width);
            width = width % 2 == 0 ? width : width + 1;
            createdBiom.Width = IsGameLoad ? _save.BiomMap[i].Width : width;
            createdBiom.HeightMap = HeightMap;
            // Biomes are placed edge to edge: widths 14 and 12 give starts 0 and 14, and the third
            // biome starts at 26.
            createdBiom.StartIndex = IsGameLoad ? _save.BiomMap[i].StartIndex : i > 0 ? Bioms[i-1].StartIndex+Bioms[i-1].Width : 0;
            // Each biome continues from the height where the previous one ended, and the first
            // starts at 20.
            createdBiom.LastHeight = i > 0 ? Bioms[i - 1].LastHeight : 20;
            if (!IsGameLoad)
            {
                createdBiom.GenerateHeightMap();
            }


            createdBiom.Player = Player;
            Bioms[i] = createdBiom;
           
        }

       // Edges must be built after every biome has written its heights, because GenerateEdges
       // reads the whole HeightMap.
       var edges=  GenerateEdges();



        Bioms = Bioms.OrderBy(c => c.StartIndex).ToArray();
        // The construction grid has one column for each tile up to the end of the last biome.
        HouseConstruct.ConstructMatrix = new int[this.Bioms[countOfBioms - 1].StartIndex + this.Bioms[countOfBioms - 1].Width, 30];
        for (int bIndex =0; bIndex < this.Bioms.Length;bIndex++ )
        {
            var biom = Bioms[bIndex];


            
            // Widens the biome by a quarter tile on each side so that points on the border go to
            // both neighbours. StartIndex 14 with Width 12 keeps x from 13.75*1.28 = 17.6 to
            // 26.25*1.28 = 33.6.
            List<Vector2>  biomEdges = edges.Where(c => c.x >= (biom.StartIndex - 0.25f) * TileWidth && c.x <= (biom.StartIndex + biom.Width + 0.25f) * TileWidth).ToList();
            if (!IsGameLoad)
            {
                biom.Generate(biomEdges);
                // Life is not generated in the middle biome or its two neighbours, the area where
                // a new player appears.
                if (bIndex < (_middleBiom - 1) || bIndex > (_middleBiom+1))
                {

                    biom.GenerateLife();
                }
            }
            else
            {
                InitLoadedData(biom, bIndex, biomEdges);
            }
        }
        if (IsGameLoad)
        {
            // Restores player state straight from the snapshot; the inventory, crafting and
            // effects lists are assigned, not copied.
            Player.GetComponent<PlayerControl>().HitPoints =  _save.PlayerSaveData.Hp;
            Player.GetComponent<Inventory>().Items =  _save.PlayerSaveData.Inventory;
            Player.GetComponent<Survive>().Hunger =  _save.PlayerSaveData.Hunger;
            Player.GetComponent<Survive>().Effects = _save.PlayerSaveData.Effects.ToArray();
            Player.GetComponent<Crafting>().AwailbeRecepts = _save.PlayerSaveData.Crafting;
            Player.transform.position = _save.PlayerSaveData.Position;
            Player.GetComponent<PlayerControl>().RespawnPoint = _save.PlayerSaveData.Respawn;
            // Paper-doll slots and effect links are applied only when PapperDoll raises
            // StartEvent, not here in Start.
            Player.GetComponent<PapperDoll>().StartEvent += (d,args) => {
                    Player.GetComponent<PapperDoll>().LoadSlots(_save.PlayerSaveData.PapperDoll);
                    foreach (var eff in this.Player.GetComponent<Survive>().Effects)
                    {
                        eff.PlayerControl = this.Player.GetComponent<PlayerControl>();
                    }
                
            };

        }
        else
        {
            Player.GetComponent<Inventory>().GiveStart();
            // Spawns at the middle column of the middle biome, 1.5 units above the ground there.
            // StartIndex 40 with Width 14 gives column 47, which is x = 60.16.
            Player.transform.position = new Vector2((this.Bioms[this._middleBiom].StartIndex + this.Bioms[this._middleBiom].Width / 2) * TileWidth,
                                                    this.Bioms[this._middleBiom].GetHeight((this.Bioms[this._middleBiom].StartIndex + this.Bioms[this._middleBiom].Width / 2) * TileWidth) + 1.5f);
            Player.GetComponent<PlayerControl>().RespawnPoint = Player.transform.position;
            foreach (GenerateTerrain b in this.Bioms)
            {

                // Each biome is built and then switched off; SetBiomActive switches nearby biomes
                // back on in the first Update.
                BiomBuilder builder =  b.gameObject.GetComponent<BiomBuilder>();
                if (builder)
                {
                    builder.Generate();
                }
                b.gameObject.SetActive(false);
                
                
        }
        }
        Player.GetComponent<Crafting>().GetStartRecepts();

    }

    /// <summary>
    /// Only templates that carry a BiomBuilder add loot. The two lazy arrays are appended
    /// afterwards without the ResourceType check.
    /// </summary>
    private void FillItemsFromBioms()
    {
        foreach (var boim in BiomTemplates)
        {
            var boimSett = boim.GetComponent<BiomBuilder>();
            if (boimSett)
            {
                AddItemToItems(boimSett.SimpleLoot);
                AddItemToItems(boimSett.MedicalLoot);
                AddItemToItems(boimSett.PapperDollLoot);
                AddItemToItems(boimSett.BuidingLoot);
                AddItemToItems(boimSett.BuidingLoot);
                AddItemToItems(boimSett.FoodLoot);
            }
        }

        World.Items.AddRange(this.LazyInvenotryItems);
        World.Items.AddRange(this.LazyPapperDollItems);
    }


    /// <summary>
    /// The first item of each ResourceType is kept, and later items with the same type are skipped.
    /// </summary>
    private void AddItemToItems(InvenotryItem[] items)
    {
        foreach (var item in items)
        {
            if (World.Items.All(c => c.ResourceType != item.ResourceType))
            {
                World.Items.Add(item);
            }
        }
    }
    /// <summary>
    /// Rebuilds the biome's tiles from the saved height map, then places every saved record whose
    /// BiomIndex equals index. Teleports are read by position, so the saved list must follow Bioms
    /// order, as SaveGame writes it.
    /// </summary>
    private void InitLoadedData(GenerateTerrain biom,int index,List<Vector2> edges)
    {
        biom.GenerateTile(edges);
        foreach (var resource in _save.Resources.Where(c => c.BiomIndex == index))
        {
            biom.PutResource(resource);
        }
        foreach (var drop in _save.Drops.Where(c => c.BiomIndex == index))
        {
            biom.PutDrop(drop.Position,drop.Item);
        }
        foreach (var drop in _save.Buildings.Where(c => c.BiomIndex == index))
        {
            biom.PutBuild(drop);
        }
        foreach (var drop in _save.Containers.Where(c => c.BiomIndex == index))
        {
            biom.PutContainer(drop);
        }
        foreach (var drop in _save.Transports.Where(c => c.BiomIndex == index))
        {
            biom.PutTransport(drop);
        }
        foreach (var mob in _save.Mobs.Where(c => c.BiomIndex == index))
        {
            biom.PutMob(mob);
        }

        biom.Teleport = _save.Teleports[index];
        biom.gameObject.SetActive(false);
      
    }
    /// <summary>
    /// Middle and middle-1 get template 0, while middle+1 and both ends get template 1; this needs
    /// at least three slots. Each template i from 1 up is then dropped BiomsMaxCount[i] times at
    /// random offsets, first right of the middle and then left. Later writes overwrite earlier
    /// ones.
    /// </summary>
    private void GenerateBoimsOrder(int countOfBioms)
    {
        
        var result = new int[countOfBioms];
        _middleBiom =  countOfBioms/2;
        Debug.Log(_middleBiom);
        var levelMultiplikator = 2;
        Debug.Log(levelMultiplikator +" "+ countOfBioms);
        this._biomsOrder = result;
        this._biomsOrder[_middleBiom] = 0;
        this._biomsOrder[_middleBiom - 1] = 0;
        this._biomsOrder[_middleBiom + 1] = 1;
        this._biomsOrder[0] = 1;
        this._biomsOrder[countOfBioms -1] = 1;
        for (int i = 1;i < BiomTemplates.Length; i++)
        {
            for(int j = 0;j<BiomsMaxCount[i];j++)
            {
                int level = this.BiomTemplates[i].GetComponent<GenerateTerrain>().Level;
                // For 10 biomes the middle is 5. A template of level 0 draws 2..4, which is
                // clamped to at most 3, so it lands in slot 7 or 8. Higher levels start further
                // out.
                int index = Mathf.Clamp(UnityEngine.Random.Range(2 + level * levelMultiplikator, countOfBioms / 2),0, _middleBiom-2);

                this._biomsOrder[_middleBiom +  index] = i;
            }
        }

        for (int i = 1; i < BiomTemplates.Length; i++)
        {
            for (int j = 0; j < BiomsMaxCount[i]; j++)
            {
                int level = this.BiomTemplates[i].GetComponent<GenerateTerrain>().Level;
                // The left side draws 1 + Range(level*2, count/2). For 10 biomes at level 0 this
                // gives 1..5, clamped to 0..3, which means slots 5 down to 2.
                int index = Mathf.Clamp(1+UnityEngine.Random.Range(level * levelMultiplikator, countOfBioms / 2), 0, _middleBiom - 2);

                this._biomsOrder[_middleBiom - index] = i;
            }
        }
        // Any slot equal to the one before it moves to the next template, clamped to the last one.
        // Values are compared after earlier changes, so the effect can cascade: middle-1 and
        // middle both 0 turns the middle into 1, and if middle+1 was 1 it becomes 2. The last slot
        // is never checked.
        for (int i = 1; i < this._biomsOrder.Length - 1; i++)
        {
            if (this._biomsOrder[i] == this._biomsOrder[i - 1])
            {
                this._biomsOrder[i] = Mathf.Clamp(this._biomsOrder[i] + 1, 0, BiomTemplates.Length - 1);
            }

        }
    }

    /// <summary>
    /// Adds two points for each column i up to Length-2. One sits half a tile left of the column at
    /// height+1; the other sits on the column at the mean of this height and the next, plus 1. Each
    /// y gets jitter from -0.1 to 0.01. Heights 5 and 7 at i=3 give points near (3.2, 6) and (3.84,
    /// 7).
    /// </summary>
    private List<Vector2> GenerateEdges()
    {
        var result = new List<Vector2>();
        for (int i = 0; i < World.HeightMap.Length - 1; i++)
        {
            result.Add(new Vector2((i - 0.5f) * TileWidth, World.HeightMap[i] + 1f + UnityEngine.Random.Range(-0.1f, 0.01f)));
            result.Add(new Vector2(i * TileWidth, (World.HeightMap[i] + World.HeightMap[i + 1]) / 2f  + 1f + UnityEngine.Random.Range(-0.1f, 0.01f)));
        }

        ForceToSpline(result);

        return result;
    }

    /// <summary>
    /// Replaces each y with the quadratic Bézier midpoint 0.25*y[i-2] + 0.5*y[i-1] + 0.25*y[i]. It
    /// works in place, so each point uses predecessors that are already smoothed, and 0, 0, 4
    /// becomes 1. The first two points and every x stay unchanged.
    /// </summary>
    private void ForceToSpline(List<Vector2> edges)
    {
        for (var index = 2; index < edges.Count; index++)
        {
            float interp = 0.5f;
            edges[index] = new Vector2(edges[index].x,
                (1 - interp) * (1 - interp) * edges[index - 2].y + 2 * (1 - interp) * interp * edges[index - 1].y +
                interp * interp * edges[index].y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        SetBiomActive();
        this.timeSinceStart += Time.deltaTime;
        // The sine has a period of 2000 seconds, with day in the first 1000. Intensity is 8*sin,
        // forced to 0 below 2 and to 8 above 7. At t=500 sin is 1, giving 8; at t=100 it is about
        // 0.31, giving about 2.47.
        var heihtOfSin = Mathf.Sin((timeSinceStart * Mathf.PI) / 1000);
        var baseLight = 260;
        var lightIntensity = 8f * Mathf.Clamp(heihtOfSin, 0, 1);
        if (lightIntensity < 2f) lightIntensity = 0;
        if (lightIntensity > 7f) lightIntensity = 8f;
        _lite.intensity = lightIntensity;
        // At full day the background is (131, 150, 208) divided by 260, and it darkens in step
        // with the sine.
        Camera.main.backgroundColor = new Color(131f * heihtOfSin / baseLight, 150f * heihtOfSin / baseLight, 208f * heihtOfSin / baseLight);
        // Only normal mode respawns; in hardcore mode nothing in this loop reacts to death.
        if (Player.GetComponent<PlayerControl>().HitPoints <= 0f && gameMode > 0)
        {
            this.PlayerRespawn();
        }
    }

    /// <summary>
    /// Drops all of the player's items, restores full hit points, moves the player to the respawn
    /// point, and zeroes hunger and every effect amount.
    /// </summary>
    private void PlayerRespawn()
    {
        this.Player.GetComponent<PlayerControl>().DropAll();
        this.Player.GetComponent<PlayerControl>().HitPoints = Player.GetComponent<PlayerControl>().MaxHitPoints;
        this.Player.transform.position = this.Player.GetComponent<PlayerControl>().RespawnPoint;
        var survice = this.Player.GetComponent<Survive>();
        survice.Hunger = 0f;
        foreach (var effect in survice.Effects)
        {
            effect.Amount = 0;
        }
        
    }

    public void SaveAndExit()
    {
        this.SaveGame();
        Application.Quit();
    }

    private void OnApplicationQuit()
    {
    }


    /// <summary>
    /// Deleting the save makes the reloaded scene generate a fresh world, and Start reads mode 0
    /// from "normal".
    /// </summary>
    public void StartHardCore()
    {
        ClearSave();
        PlayerPrefs.SetInt("normal", 0);
        PlayerPrefs.SetInt("started", 1);
        PlayerPrefs.Save();
        Application.LoadLevel(0);
    }
    /// <summary>
    /// Same as StartHardCore except that it stores mode 1, which enables respawning.
    /// </summary>
    public void StartNormal()
    {
        ClearSave();
        PlayerPrefs.SetInt("normal", 1);
        PlayerPrefs.SetInt("started", 1);
        PlayerPrefs.Save();
        Application.LoadLevel(0);
    }

    #region Save
    void SetBiomActive()
    {

        // Uses the first biome that accepts the player's x. First throws when no biome contains
        // the player.
        var currnedIndex = Array.IndexOf(this.Bioms, this.Bioms.First(c => c.InBiom(this.Player.transform.position.x)));
        if (!this.Bioms[currnedIndex].gameObject.active)
        {
            this.Bioms[currnedIndex].gameObject.SetActive(true);
        }
        
        // Moving left switches on the left neighbour and switches off the biome two to the right,
        // leaving about three active. Entering biome 5 from 6 turns on 4 and turns off 7.
        if (currnedIndex > 0&&!this.Bioms[currnedIndex-1].gameObject.active)
        {
            this.Bioms[currnedIndex-1].gameObject.SetActive(true);
            if (currnedIndex < this.Bioms.Length - 2)
            {
                this.Bioms[currnedIndex + 2].gameObject.SetActive(false);
            }
        }
        if (currnedIndex < Bioms.Length - 1 && !this.Bioms[currnedIndex + 1].gameObject.active)
        {
            this.Bioms[currnedIndex + 1].gameObject.SetActive(true);
            if (currnedIndex > 1)
            {
                this.Bioms[currnedIndex-2].gameObject.SetActive(false);
            }

        }
    }


    /// <summary>
    /// Builds the whole snapshot in memory before touching the file.
    /// </summary>
    public void SaveGame()
    {
       var save = new SaveData()
        {
            BiomMap = new TerrainSaveData[_biomsOrder.Length],
            HeightMap = World.HeightMap,
            GameTime =  timeSinceStart,
            Resources = new List<ResourceSaveData>(),
            Drops = new List<DropSaveData>(),
            Buildings = new List<BuildingSaveData>(),
            Containers = new List<ContainerSaveData>(), 
            Transports = new List<TransportSaveData>(),
            Mobs = new List<MobSaveData>(),
            PlayerSaveData = new PlayerSaveData()
            {
                Crafting = this.Player.GetComponent<Crafting>().AwailbeRecepts,
                Position = this.Player.transform.position,
                Effects = this.Player.GetComponent<Survive>().Effects.ToList(),
                Hp =this.Player.GetComponent<PlayerControl>().HitPoints,
                Inventory = this.Player.GetComponent<Inventory>().Items,
                PapperDoll = this.Player.GetComponent<PapperDoll>().ItemSlots,
                Hunger = this.Player.GetComponent<Survive>().Hunger,
                Respawn = this.Player.GetComponent<PlayerControl>().RespawnPoint
            },
            Teleports = new List<Teleport>()
        };

        // Objects parented directly to World get their biome from their x position rather than
        // from a parent biome.
        for (var index = 0; index < base.transform.childCount; index++)
        {
            if (base.transform.GetChild(index).gameObject.tag == "Container")
            {
                List<InvenotryItem> items =  base.transform.GetChild(index).gameObject.GetComponent<Container>().Items;
                    save.Containers.Add(new ContainerSaveData()
                    {
                        Position = base.transform.GetChild(index).position,
                        Prefab = base.transform.GetChild(index).gameObject.name,
                        BiomIndex = Array.IndexOf(this.Bioms, this.Bioms.First(c => c.InBiom(base.transform.GetChild(index).position.x))),
                        Flip = base.transform.GetChild(index).localScale.x,
                        Items = items.ToList()
                    });
            }
            if (base.transform.GetChild(index).gameObject.tag == "transport")
            {
                List<InvenotryItem> items = new List<InvenotryItem>();
                if (base.transform.GetChild(index).GetComponentInChildren<TransportVehicle>())
                {

                    items = base.transform.GetChild(index).GetComponentInChildren<TransportVehicle>().Items;
                }
                save.Transports.Add(new TransportSaveData()
                {
                    Position = base.transform.GetChild(index).position,
                    Prefab = base.transform.GetChild(index).gameObject.name,
                    BiomIndex =
                        Array.IndexOf(this.Bioms,
                            this.Bioms.First(c => c.InBiom(base.transform.GetChild(index).position.x))),
                    Flip = base.transform.GetChild(index).localScale.x,
                    Items = items
                });
            }
            if (base.transform.GetChild(index).gameObject.tag == "build" || base.transform.GetChild(index).gameObject.tag == "door" || base.transform.GetChild(index).gameObject.tag == "WorckBench")
            {
                save.Buildings.Add(new BuildingSaveData()
                {
                    Position = base.transform.GetChild(index).position,
                    Prefab = base.transform.GetChild(index).gameObject.name,
                    BiomIndex = Array.IndexOf(this.Bioms, this.Bioms.First(c => c.InBiom(base.transform.GetChild(index).position.x))),
                    Flip = base.transform.GetChild(index).localScale.x,
                    
                });
            }
        }
        // Slot i pairs _biomsOrder[i] with Bioms[i]. Since starts increase with slot, the order
        // sorted by StartIndex matches the order they were generated in.
        for (int i = 0; i < Bioms.Count();i++ )
        {
            save.BiomMap[i] = new TerrainSaveData()
            {
                Index = _biomsOrder[i],
                StartIndex = Bioms[i].StartIndex,
                Width = Bioms[i].Width
            };
            for (var index = 0; index < Bioms[i].transform.childCount; index++)
            {
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "Drop")
                {
                    this.SaveDrop(i, index, save);
                }
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "Resource")
                {
                    this.SaveResource(i, index, save);
                }
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "build" || Bioms[i].transform.GetChild(index).gameObject.tag == "door" || Bioms[i].transform.GetChild(index).gameObject.tag == "WorckBench")
                {
                    this.SaveBuild(i, index,save);
                }
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "Container")
                {
                   this.SaveContainer(i, index, save);
                }
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "transport")
                {
                    SaveTransport(i, index, save);
                }
                if (Bioms[i].transform.GetChild(index).gameObject.tag == "Mob")
                {
                    SaveMob(i, index,save);
                }
            }
            // Teleports are added in biome order so that InitLoadedData can index them by biome.
            save.Teleports.Add(Bioms[i].GetComponent<GenerateTerrain>().Teleport);
        }
        for (var index = 0; index < base.transform.childCount; index++)
        {
            if (base.transform.GetChild(index).gameObject.tag == "Drop")
            {
                var item = base.transform.GetChild(index).gameObject.GetComponent<DropItem>();
                save.Drops.Add(new DropSaveData()
                {
                    Position = base.transform.GetChild(index).position,
                    Item = item.Item,
                    BiomIndex = Array.IndexOf(this.Bioms, this.Bioms.First(c=>c.InBiom(base.transform.GetChild(index).position.x)))
                });
            }
        }
        var Serializer = new XmlSerializer(typeof(SaveData));
        // Deleting the file first means OpenOrCreate starts empty, so no tail from a longer
        // earlier save survives.
        ClearSave();
        var stream = new System.IO.FileStream(Application.persistentDataPath + "\\save.xml", System.IO.FileMode.OpenOrCreate);
        try
        {
            Serializer.Serialize(stream, save);
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// Searches inactive children too, because biomes away from the player are switched off. The
    /// items are copied into a new list.
    /// </summary>
    void SaveTransport(int i,int j,SaveData save)
    {
        Debug.Log(this.Bioms[i].transform.GetChild(j).gameObject);
        List<InvenotryItem> items = new List<InvenotryItem>();
        if (this.Bioms[i].transform.GetChild(j).GetComponentInChildren<TransportVehicle>(true))
        {
            items = this.Bioms[i].transform.GetChild(j).GetComponentInChildren<TransportVehicle>(true).Items.ToList();
        }
        save.Transports.Add(new TransportSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            Prefab = this.Bioms[i].transform.GetChild(j).gameObject.name,
            BiomIndex = i,
            Flip = this.Bioms[i].transform.GetChild(j).localScale.x,
            Items = items
        });
    
}
    static void ClearSave()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "\\save.xml")) 
        {
            System.IO.File.Delete(Application.persistentDataPath + "\\save.xml");
        }
    }

    /// <summary>
    /// Stores the count and type of every BaseResource component on the object.
    /// </summary>
    void SaveResource(int i,int j, SaveData save)
    {
        var resource = this.Bioms[i].transform.GetChild(j).gameObject.GetComponents<BaseResource>();
        save.Resources.Add(new ResourceSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            BiomIndex = i,
            ResourceAmont = resource.Select(c => new StoreResourceSaveData() {ResourceCount = c._count, ResourceType = c.ResourceType}).ToList(),
            Prefab = this.Bioms[i].transform.GetChild(j).gameObject.name
        });
    }
    void  SaveDrop(int i, int j, SaveData save)
    {
        var drop = this.Bioms[i].transform.GetChild(j).gameObject.GetComponent<DropItem>();
        save.Drops.Add(new DropSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            Item = drop.Item,
            BiomIndex = i
        });
    }
    void SaveBuild(int i, int j, SaveData save)
    {
        save.Buildings.Add(new BuildingSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            Prefab = this.Bioms[i].transform.GetChild(j).gameObject.name,
            BiomIndex = i,
            Flip = this.Bioms[i].transform.GetChild(j).localScale.x
           
        });
    }

    /// <summary>
    /// BiomIndex comes from the mob's x rather than from i, so a mob that has walked past its
    /// parent biome is restored into the biome it stands in.
    /// </summary>
    void SaveMob(int i,int j,SaveData save)
    {
        var bot = this.Bioms[i].transform.GetChild(j).gameObject;
        var dammage = bot.GetComponent<Dammage>();
        var botControl = bot.GetComponent<BotControl>();
        var resurces = bot.GetComponentsInChildren<BaseResource>().ToList();
        save.Mobs.Add(new MobSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            Prefab = this.Bioms[i].transform.GetChild(j).gameObject.name,
            BiomIndex = Array.IndexOf(this.Bioms, this.Bioms.First(c => c.InBiom(this.Bioms[i].transform.GetChild(j).position.x))),
            SummaryDammage = dammage.SummaryDammage,
            Armor = dammage.Armor,
            Bleeding = dammage.Bleeding,
            Hp = botControl.HitPoints,
            Resources = resurces.Select(c => new StoreResourceSaveData() {ResourceType = c.ResourceType, ResourceCount = c._count}).ToList()

        });
    }
    /// <summary>
    /// ToList gives the record its own copy of the container's items.
    /// </summary>
    void SaveContainer(int i, int j, SaveData save)
    {
        List<InvenotryItem> items = this.Bioms[i].transform.GetChild(j).gameObject.GetComponent<Container>().Items;
        save.Containers.Add(new ContainerSaveData()
        {
            Position = this.Bioms[i].transform.GetChild(j).position,
            Prefab = this.Bioms[i].transform.GetChild(j).gameObject.name,
            BiomIndex = i,
            Flip = this.Bioms[i].transform.GetChild(j).localScale.x,
            Items = items.ToList()
        });
       
    }
    #endregion

    /// <summary>
    /// Returns the first biome whose InBiom accepts p; First throws InvalidOperationException when
    /// none does.
    /// </summary>
    public GameObject GetBiom(float p)
    {
        return this.Bioms.First(c => c.InBiom(p)).gameObject;
    }
}
