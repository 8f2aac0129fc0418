/*
 * Builds a league's vertical stack of board blocks from an encrypted list file and prefab
 * resources, then picks one visual variant for each stack entry. Start reads the list and builds
 * every entry's variants ahead of time. A block name already built for an earlier entry is cloned
 * instead of rebuilt. Start then places height markers and runs EnableBlock, which picks variants,
 * fills allBlockGroup and names one edge object per entry. heightBlock, taken from the first
 * entry's body, sets every vertical position, so entry 0 must load before any other. On restart
 * EnableBlock keeps entry 0 and re-picks the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Divisor in GetLengthBonusCoin; a value of zero makes the Convert.ToInt16 there throw.
    /// </summary>
    public int metr_bonus;

    public GameObject levelMetrPrefabe;
    public GameObject boardCrackSprite;
    public GameObject boardPipeGroupRoot;
    /// <summary>
    /// One chosen block object per stack entry, in stack order; EnableBlock rebuilds it.
    /// </summary>
    public List<GameObject> allBlockGroup;
    /// <summary>
    /// Indexed [entry, variant - 1]. A slot stays null when the data holds no block under that
    /// name, and tutorial entries use only column 0.
    /// </summary>
    public GameObject[,] blockMatrix;
    /// <summary>
    /// One edge object per entry, created once and renamed by each EnableBlock call to match the
    /// chosen block.
    /// </summary>
    public GameObject[] lineEdgeObject;
    /// <summary>
    /// The 1-based variant chosen for each entry, or -1 for tutorial entries.
    /// </summary>
    public int[] blockVariant;

    private int count;
    /// <summary>
    /// Vertical offset added to every height marker; metr below is the spacing between markers, and
    /// each label shows its world distance from the first marker.
    /// </summary>
    private float delta = -4.2f;
    private float metr = 20.0f;
    /// <summary>
    /// World height of one block, set from entry 0's body; it stays zero until then.
    /// </summary>
    private float heightBlock;
    private GameObject gameControllerObj;
    /// <summary>
    /// Every asset in the block_prefabe resources folder, matched to data items by name.
    /// </summary>
    private UnityEngine.Object[] blockPrefabe;
    /// <summary>
    /// Block names already built once, so later entries with the same name are cloned instead.
    /// </summary>
    private List<string> originalNameBlock;
    /// <summary>
    /// Objects built from data by LoadBlock, which LoadOriginBlock uses as templates.
    /// </summary>
    private List<GameObject> originalBlock;
    /// <summary>
    /// Entry list from the league file: a numeric type id, or a name that gets special handling
    /// when it contains "tutorial".
    /// </summary>
    private string[] listBlocks;
    private GlobalManager globalManager;

    /// <summary>
    /// The order matters: EnableBlock reads listBlocks, blockMatrix and heightBlock, which
    /// LoadListBlock fills.
    /// </summary>
    void Start()
    {
        globalManager = GameObject.Find("global_manager").GetComponent<GlobalManager>();
        gameControllerObj = GameObject.Find("game_controller");

        LoadData();
        LoadListBlock();
        EnableBlock(false);
    }

    void LoadData()
    {
        // Loaded once; LoadBlock scans this whole array for every data item.
        blockPrefabe = Resources.LoadAll("block_prefabe");
    }

    void LoadListBlock()
    {
        // The file name comes from the current league. Its text is decrypted with the XOR key and
        // parsed into the entry list, and a missing file makes ReadAllText throw.
        string fileNameData = "league_" + globalManager.GetLeague();
        string fileNamePath = globalManager.GetPathFile(fileNameData, true);
        string dataList = File.ReadAllText(fileNamePath);
        dataList = DataProtection.Decrypt(dataList, globalManager.keyCryptBlockBases);
        listBlocks = globalManager.JsonListToArray(dataList);

        originalBlock = new List<GameObject>();
        originalNameBlock = new List<string>();
        allBlockGroup = new List<GameObject>();
        // Every entry gets lengthRandom columns, even one that uses only column 0.
        blockMatrix = new GameObject[listBlocks.Length, globalManager.lengthRandom];
        lineEdgeObject = new GameObject[listBlocks.Length];
        blockVariant = new int[listBlocks.Length];

        for (int i = 0; i < listBlocks.Length; i++)
        {
            // Set once a clone is made, which stops LoadBlock for the rest of this entry's
            // variants.
            bool isCreate = false;

            int res;
            bool isNumeric = int.TryParse(listBlocks[i], out res);
            // The condition reduces to "numeric, or a name without 'tutorial'". Both load every
            // variant from 1 to lengthRandom, while tutorial names load one unnumbered block.
            if (isNumeric || (!isNumeric && !listBlocks[i].Contains("tutorial")))
            {
                for (int indexShown = 0; indexShown < globalManager.lengthRandom; indexShown++)
                {
                    // For example, entry "3" with lengthRandom 4 yields block_3_1 through
                    // block_3_4.
                    string findText = "block_" + listBlocks[i] + "_" + (indexShown + 1);
                    // A name built for an earlier entry is cloned from its template rather than
                    // rebuilt from data.
                    if (originalNameBlock.Contains(findText))
                    {
                        LoadOriginBlock(listBlocks[i], indexShown, i);
                        isCreate = true;
                    }

                    if (!isCreate)
                    {
                        LoadBlock(listBlocks[i], indexShown, i);
                        originalNameBlock.Add(findText);
                    }
                }
            }
            else
            {
                string findText = "block_" + listBlocks[i];
                if (originalNameBlock.Contains(findText))
                {
                    LoadOriginBlock(listBlocks[i], -1, i);
                    isCreate = true;
                }

                if (!isCreate)
                {
                    LoadBlock(listBlocks[i], -1, i);
                    originalNameBlock.Add(findText);
                }
            }
        }

        count = listBlocks.Length;

        // Needs heightBlock, which LoadBlock set from entry 0; otherwise it logs an error and
        // places no markers.
        CreateLevelMetr();
    }

    /// <summary>
    /// Chooses a variant for every entry and refills allBlockGroup in stack order. Start calls it
    /// with false. With true it keeps entry 0 as it is, resets the controller's first three stack
    /// slots, and hides the previously chosen blocks after the first before re-picking from entry 1
    /// on.
    /// </summary>
    public void EnableBlock(bool isRestart = false)
    {
        int startGroupBlockOfIndex = 0;
        if (isRestart)
        {
            GameObject firstElement = allBlockGroup[0];
            startGroupBlockOfIndex = 1;
            bool indexEdge = true;
            foreach (var mObj in allBlockGroup)
            {
                if (indexEdge)
                {
                    // Runs only on the first item, which is also the block left visible: slot 0
                    // takes entry 0's edge name and slots 1 and 2 become "empty".
                    gameControllerObj.GetComponent<GameController>().stackBlocks[0] = lineEdgeObject[0].name;
                    gameControllerObj.GetComponent<GameController>().stackBlocks[1] = "empty";
                    gameControllerObj.GetComponent<GameController>().stackBlocks[2] = "empty";
                    indexEdge = false;
                }
                else
                { 
                    mObj.SetActive(false);
                }
            }

            allBlockGroup.Clear();
            allBlockGroup.Add(firstElement);
        }

        // Each row of temp becomes a random ordering of 1..lengthRandom for one block type.
        int[,] temp = new int[globalManager.lengthTypeBlocks, globalManager.lengthRandom];
        int[] numTemp = new int[globalManager.lengthRandom];
        int length = globalManager.lengthRandom;
        for (int i = 0; i < globalManager.lengthTypeBlocks; i++)
        {
            for (int j = 0; j < globalManager.lengthRandom; j++)
            {
                numTemp[j] = j + 1;
            }

            length = globalManager.lengthRandom;
            for (int j = 0; j < globalManager.lengthRandom; j++)
            {
                // This draws without replacement; Range with ints excludes its upper bound. With
                // lengthRandom 3, [1,2,3] and rnd 1 takes 2 and shifts to [1,3,3] with length 2.
                // Then rnd 0 takes 1, leaving length 1, and the last draw takes 3, so the row is
                // 2,1,3.
                int rnd = UnityEngine.Random.Range(0, length);
                temp[i, j] = numTemp[rnd];

                for (int k = rnd; k < length - 1; k++)
                {
                    numTemp[k] = numTemp[k + 1];
                }

                length--;
            }
        }

        // Per-type count of entries that have used that type so far. It is zeroed on each call, so
        // a restart does not count entry 0.
        int[] shown = new int[globalManager.lengthTypeBlocks];
        for (int i = 0; i < globalManager.lengthTypeBlocks; i++)
        {
            shown[i] = 0;
        }

        for (int index = startGroupBlockOfIndex; index < listBlocks.Length; index++)
        {
            int res;
            bool isNumeric = int.TryParse(listBlocks[index], out res);
            if (isNumeric)
            {
                // Entries of one type take successive values from that type's row: with row 2,1,3,
                // three such entries get variants 2, 1 and 3.
                int id = Convert.ToInt16(listBlocks[index]);
                // Ids run from 1 upward and must not exceed lengthTypeBlocks. A type used more
                // than lengthRandom times starts its shuffled row again.
                blockVariant[index] = temp[id - 1, shown[id - 1] % globalManager.lengthRandom];
                shown[id - 1]++;

                allBlockGroup.Add(blockMatrix[index, blockVariant[index] - 1]);
            }
            else if (!listBlocks[index].Contains("tutorial"))
            {
                // Non-tutorial names get a uniform variant from 1 to 6, independent of temp, so
                // blockMatrix needs at least 6 columns for them.
                int id = UnityEngine.Random.Range(1, 7);
                blockVariant[index] = id;

                allBlockGroup.Add(blockMatrix[index, blockVariant[index] - 1]);
            }
            else
            {
                // -1 marks the unnumbered block: it sits in column 0 and its edge name gets no
                // suffix.
                blockVariant[index] = -1;

                allBlockGroup.Add(blockMatrix[index, 0]);
            }
        }

        // Edge objects are created only on the first call; a restart reuses and renames them.
        if (!isRestart)
        {
            for (int i = 0; i < lineEdgeObject.Length; i++)
            {
                lineEdgeObject[i] = Instantiate(Resources.Load("block_prefabe/line_edge")) as GameObject;
                lineEdgeObject[i].transform.SetParent(boardPipeGroupRoot.transform);
                // Spaced one block height apart, so edge i sits at entry i's height.
                lineEdgeObject[i].transform.localPosition = new Vector3(0.0f, i * heightBlock);
            }
        }

        // Entry "4" with variant 2 gives line_edge_block_4_2, which is the block's own name behind
        // a prefix. On restart, entry 0's edge keeps the name it already has.
        for (int i = startGroupBlockOfIndex; i < lineEdgeObject.Length; i++)
        {
            string variantId = string.Empty;

            if (blockVariant[i] != -1)
            {
                variantId = "_" + blockVariant[i];
            }

            lineEdgeObject[i].name = "line_edge_block_" + listBlocks[i] + variantId;
        }
    }

    /// <summary>
    /// Builds one block from the element list stored under its name in globalManager.blocks,
    /// instantiating for each element the resource whose name equals its type. The body must come
    /// before its parts, because it supplies their parent groups. A part met before any body logs
    /// an error and ends the whole block. An indexVariant of -1 means an unnumbered name stored in
    /// column 0.
    /// </summary>
    private void LoadBlock(string indexBlock, int indexVariant, int numberBlock)
    {
        string value = string.Empty;

        if (indexVariant == -1)
        {
            value = "block_" + indexBlock;
            indexVariant = 0;
        }
        else
        {
            value = "block_" + indexBlock + "_" + (indexVariant + 1);
        }

        List<Element> part = new List<Element>();
        // The first key equal to the name wins. With no match, part stays empty, nothing is built
        // and the matrix slot stays null.
        foreach (var item in globalManager.blocks)
        {
            if (item.Key == value)
            {
                part = item.Value;
                break;
            }
        }

        Transform partBoardTransform = null;
        Transform coinBoardTransform = null;
        Transform fxSmokeTransform = null;
        foreach (var item in part)
        {
            // The loop does not stop at the first prefab whose name matches the type.
            for (int j = 0; j < blockPrefabe.Length; j++)
            {
                if (item.itemType == blockPrefabe[j].name)
                {
                    GameObject itemPrefabeObj = Instantiate(blockPrefabe[j]) as GameObject;
                    // Types are tested by substring in this order, so a type that contains two
                    // keywords takes the first branch that matches.
                    if (item.itemType.Contains("body_block"))
                    {
                        itemPrefabeObj.transform.SetParent(boardPipeGroupRoot.transform);
                        itemPrefabeObj.name = value;
                        partBoardTransform = itemPrefabeObj.GetComponent<BodyBlock>().boardPipeGroup.transform;
                        coinBoardTransform = itemPrefabeObj.GetComponent<BodyBlock>().coinGroup.transform;
                        fxSmokeTransform = itemPrefabeObj.GetComponent<BodyBlock>().fxSmoke.transform;
                        originalBlock.Add(itemPrefabeObj);
                        blockMatrix[numberBlock, indexVariant] = itemPrefabeObj;
                        // This is called while the body is still active, because CreateGlowCrack
                        // finds the glow sprite with GameObject.Find, which sees only active
                        // objects.
                        CreateGlowCrack(itemPrefabeObj);

                        // Bodies stay inactive here; EnableBlock only selects them.
                        itemPrefabeObj.SetActive(false);

                        // Entry 0 keeps its prefab position and defines heightBlock. Later entries
                        // stack at numberBlock × heightBlock, e.g. entry 3 at y 28.8 when the
                        // height is 9.6.
                        if (numberBlock == 0)
                        {
                            heightBlock = GetHightBlock(itemPrefabeObj);
                        }
                        else
                        {
                            itemPrefabeObj.transform.localPosition = new Vector3(itemPrefabeObj.transform.localPosition.x, numberBlock * heightBlock);
                        }
                    }
                    else if (item.itemType.Contains("pipe"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        // Pipes, tutorial checks, rats, frogs and secret rooms go under the body's
                        // pipe group; coins and smoke have their own groups.
                        itemPrefabeObj.transform.SetParent(partBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        // X rotation keeps the prefab's value while Y and Z come from the data;
                        // scale is reset to 1 after reparenting.
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("fx_smoke")) 
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        // This checks the body transform, which is set in the same step as the
                        // smoke transform.
                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(fxSmokeTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("coin"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;
                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(coinBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("check_tutorial"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(partBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("rat"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(partBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("frog"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(partBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (item.itemType.Contains("secretroom"))
                    {
                        itemPrefabeObj.name = blockPrefabe[j].name + "_" + item.itemIndex;

                        if (partBoardTransform == null)
                        {
                            Debug.LogError("[LoadBlock] not found object 'blockTransform' ");
                            return;
                        }

                        itemPrefabeObj.transform.SetParent(partBoardTransform);

                        Vector2 pos = new Vector2(item.itemPosX, item.itemPosY);
                        Vector3 rotate = new Vector3(itemPrefabeObj.transform.localEulerAngles.x, item.itemRotateY, item.itemRotateZ);

                        itemPrefabeObj.transform.localPosition = pos;
                        itemPrefabeObj.transform.localEulerAngles = rotate;
                        itemPrefabeObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clones the first template in originalBlock with the matching name and stacks it at this
    /// entry's height. The clone keeps the template's name, so edge names and lookups treat it like
    /// the template. Instantiate copies the template's inactive state. With no match the slot stays
    /// null.
    /// </summary>
    private void LoadOriginBlock(string indexBlock, int indexVariant, int numberBlock)
    {
        string value = string.Empty;

        if (indexVariant != -1)
        {
            value = "_" + (indexVariant + 1);
        }
        else
        {
            indexVariant = 0;
        }

        foreach (var item in originalBlock)
        {
            if (item.name == "block_" + indexBlock + value)
            {
                GameObject itemPrefabeObj = Instantiate(item);

                itemPrefabeObj.transform.SetParent(boardPipeGroupRoot.transform);
                itemPrefabeObj.name = item.name;
                // X comes from the clone and Y from the entry index, as in LoadBlock.
                itemPrefabeObj.transform.localPosition = new Vector3(itemPrefabeObj.transform.localPosition.x, numberBlock * heightBlock);

                blockMatrix[numberBlock, indexVariant] = itemPrefabeObj;
                break;
            }
        }
    }

    /// <summary>
    /// Places labeled distance markers every metr units up the stack, under the object named
    /// level_metr_group.
    /// </summary>
    private void CreateLevelMetr()
    {
        // heightBlock stays zero when entry 0 produced no body.
        if (heightBlock == 0)
        {
            Debug.LogError("[CreateLevelMetr] not init variable 'hightBlock'");
            return;
        }

        float maxHeightGround = (count - 1) * heightBlock;
        Quaternion rotate = Quaternion.identity;

        Transform levelGroup = GameObject.Find("level_metr_group").transform;

        int shown = 0;
        // Convert.ToInt16 rounds to nearest rather than truncating. For 11 entries of height 9.6,
        // 96 / 20 = 4.8 gives 5 markers labeled 0 to 80 m, at y -4.2, 15.8, 35.8 and so on.
        int metrIndex = Convert.ToInt16(maxHeightGround / metr);
        for (int i = 0; i < metrIndex; i++)
        {
            shown = i * Convert.ToInt16(metr);
            GameObject levelMetr = Instantiate(levelMetrPrefabe, Vector3.zero, rotate) as GameObject;
            levelMetr.transform.SetParent(levelGroup);
            levelMetr.transform.localPosition = new Vector3(0.0f, delta + shown, 0.0f);
            levelMetr.GetComponentInChildren<TextMesh>().text = shown + " m";
        }
    }

    /// <summary>
    /// Adds a crack sprite to a block body at a random local spot, x from -3.4 to 3.4 and y from -7
    /// to 25.
    /// </summary>
    private void CreateGlowCrack(GameObject blockObj)
    {
        Quaternion rotate = Quaternion.identity;
        Vector3 pos = Vector3.zero;
        GameObject temp = Instantiate(boardCrackSprite, pos, rotate) as GameObject;
        temp.name = blockObj.name + "_crack";
        temp.transform.SetParent(blockObj.transform);
        temp.transform.localPosition = new Vector3(UnityEngine.Random.Range(-3.4f, 3.4f), UnityEngine.Random.Range(-7.0f, 25.0f), 0.0f);
        // Renaming the found glow sprite after the block right away keeps the next call's Find
        // from returning it again.
        GameObject.Find("board_crack_glow_sprite").name = blockObj.name + "_crack_glow";
    }

    /// <summary>
    /// The height in world units is each back sprite's pixel height over its pixels per unit,
    /// summed: 512 px and 448 px at 100 give 9.6. Transform scale is not applied.
    /// </summary>
    private float GetHightBlock(GameObject exampleObj)
    {
        Sprite boardBack1Part = exampleObj.GetComponent<BodyBlock>().boardBack_1.GetComponent<SpriteRenderer>().sprite;
        Sprite boardBack2Part = exampleObj.GetComponent<BodyBlock>().boardBack_2.GetComponent<SpriteRenderer>().sprite;
        return boardBack1Part.rect.height / boardBack1Part.pixelsPerUnit + boardBack2Part.rect.height / boardBack2Part.pixelsPerUnit;
    }

    public int GetCountBlocks()
    {
        return count;
    }

    /// <summary>
    /// Total stack height over metr_bonus, rounded to nearest: 10 entries × 9.6 / 8 = 12.
    /// </summary>
    public int GetLengthBonusCoin()
    {
        return Convert.ToInt16((count * heightBlock) / metr_bonus);
    }

    /// <summary>
    /// Returns the same value as GetCountBlocks.
    /// </summary>
    public int GetCount()
    {
        return count;
    }
}
