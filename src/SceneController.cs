/*
 * Builds and tears down a match scene from a pve level part or a pvp map. It spawns the player and
 * enemy blocks, the portals and other scene objects, the player, the AI men, the disc and, in pve
 * only, timed bombs, then hands the lists to GameManager. ReInitScene clears everything before
 * building again, so the lists describe the current round only. Block hits come back in through
 * OnBlockCollider, BombCallback and the ReInit…Blocks methods, which lower block levels, hide
 * blocks or report broken ones to GameManager. Bombs are created hidden, shown by Invoke after a
 * random delay, and eased down onto their targets in LateUpdate.
 */
using Common;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class SceneController : MonoBehaviour
{
    
    /// <summary>
    /// Assigned in Awake, so it points at whichever controller woke last.
    /// </summary>
    public static SceneController Instance;

    ABResourceManager abManger;

    /// <summary>
    /// Spawned blocks for each side, filled by InitPlayerBlocks and InitEnemyBlocks and emptied by
    /// ClearSceneObj; their GameObject names (PlayerBlockN, EnemyBlockN) are the keys the
    /// ReInit…Blocks methods match against.
    /// </summary>
    private List<BlockInfo> playerBlocks = new List<BlockInfo>();
    private List<BlockInfo> enemyBlocks = new List<BlockInfo>();

    /// <summary>
    /// Portals from the map's SceneObjs: Out and All doors go to the out list and In doors to the
    /// in list; other scene objects and group pivot objects go to otherObjs.
    /// </summary>
    private List<BlockInfo> outPortalList = new List<BlockInfo>();
    private List<BlockInfo> inPortalList = new List<BlockInfo>();
    /// <summary>
    /// Controllers paused by OnBlockCollider, waiting for EnableBlockCtrl to switch them back on.
    /// </summary>
    private List<BlockController> enableBlockCtrls = new List<BlockController>();

    private List<GameObject> otherObjs = new List<GameObject>();

    /// <summary>
    /// InitEnemy only adds men beyond the current count, so this list has to be emptied before a
    /// round for fresh enemies to be created.
    /// </summary>
    private List<ManController> enemyList = new List<ManController>();
    private Map playerMapInfo;
    private Map enemyMapInfo;
    private Level currentLevel;

    private GameObject levelDesign;
    private GameObject ball;
    private GameObject player;
    private PlayerController playerCtrl;

    
    /// <summary>
    /// 炸弹初始化
    /// </summary>
    private bool isInitBomb= false;
    /// <summary>
    /// Read from LevelManager in pve: 1 spawns only the enemy-side bomb, 2 or more also the
    /// player-side bomb, and 0 none.
    /// </summary>
    private int bombNum = 0;//炸弹次数
    /// <summary>
    /// Landing targets that LateUpdate moves each bomb toward; bombs are spawned 5 units above
    /// these.
    /// </summary>
    private Vector3 playerBombPos;
    private Vector3 enemyBombPos;
    private GameObject playerBomb;
    private GameObject enemyBomb;


    private void Awake()
    {
        Instance = this;
    }

    #region 初始化场景
    /// <summary>
    /// Destroys the spawned blocks, men, portals and scene objects, empties every list, and resets
    /// isInitBomb so the next InitScene can place bombs again. The player is only hidden, because
    /// InitPlayer reuses it, and the ball is left untouched.
    /// </summary>
    public void ClearSceneObj()
    {
        for (int i = 0; i < enemyBlocks.Count; i++)
        {
            Destroy(enemyBlocks[i].gameObject);
            // Unity defers Destroy to the end of the frame, so the GhostBlock is still reachable
            // for its own Destroy call here.
            enemyBlocks[i].GetComponent<GhostBlock>().Destroy();
        }
        for (int i = 0; i < playerBlocks.Count; i++)
        {
            Destroy(playerBlocks[i].gameObject);
            playerBlocks[i].GetComponent<GhostBlock>().Destroy();
        }
        for (int i = 0; i < enemyList.Count; i++)
        {
            Destroy(enemyList[i].gameObject);
        }
        for (int i = 0; i < outPortalList.Count; i++)
        {
            Destroy(outPortalList[i].gameObject);
        }
        for (int i = 0; i < otherObjs.Count; i++)
        {
            Destroy(otherObjs[i].gameObject);
        }
        for (int i = 0; i < inPortalList.Count; i++)
        {
            Destroy(inPortalList[i].gameObject);
        }
        isInitBomb = false;

        enemyList.Clear();
        playerBlocks.Clear();
        enemyBlocks.Clear();
        outPortalList.Clear();
        inPortalList.Clear();

        enableBlockCtrls.Clear();
        otherObjs.Clear();
        if (playerBomb != null)
        {
            Destroy(playerBomb);
        }
        if (enemyBomb != null)
        {
            Destroy(enemyBomb);
        }
        if (player != null)
        {
            player.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine that waits 0.1 seconds, then clears and rebuilds in the same frame.
    /// </summary>
    public IEnumerator ReInitScene()
    {
        yield return new WaitForSeconds(0.1f);
        ClearSceneObj();
        InitScene();
        yield return null;
    }
    /// <summary>
    /// Order matters: levelDesign must be found before blocks are parented to it, the player must
    /// exist before InitEnemy passes it to the AI, and initDisc places the disc from the player's
    /// position.
    /// </summary>
    public void InitScene()
    {

        levelDesign = transform.Find("/LevelDesign").gameObject;


        // The first call takes the ball from GameManager and attaches Frizbycontrol; later rounds
        // only reactivate it, so the component is not added again.
        if (ball == null)
        {
            ball = GameManager.instance.Ball;
            ball.AddComponent<Frizbycontrol>();
        }
        else
        {
            ball.gameObject.SetActive(true);
        }
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            int levelDesignNo = GameManager.instance.LevelDesignNo;
            int levelPartNo = GameManager.instance.LevelPartNo;
            // The bomb count key packs design and part together: design 3, part 2 gives 32.
            bombNum = LevelManager.GetBombNum(levelDesignNo * 10 + levelPartNo);
           
            currentLevel = LevelManager.getLevelInfo(levelDesignNo);
            // levelPartNo is 1-based, so part 1 reads index 0; the player side uses the first
            // part's map while the enemy side uses the current part.
            enemyMapInfo = currentLevel.partsMapInfo[levelPartNo - 1];
            playerMapInfo = currentLevel.partsMapInfo[0];
            ball.transform.position = new Vector3(9.5f, -277, -6.71f);
        }
        else
        {
            // In pvp both sides use one map, and GameManager's score is reset from its two block
            // counts.
            Map pvpMap = Map.getPvpMap();
            enemyMapInfo = pvpMap;
            playerMapInfo = pvpMap;
            GameManager.instance.currPvpMap = pvpMap;
            GameManager.instance.ResetPvpScore(pvpMap.enemyBlocks.Count, pvpMap.playerBlocks.Count);
        }
        // 初始化方块
        InitLevelBlocks();
        // 初始化玩家
        InitPlayer();

        // 初始化炸弹(只在关卡模式)
        if (GameManager.instance.CurGameType == GameManager.GameType.pve)
        {
            InitBomb();
        }
        
        // 初始化AI 
        InitEnemy();

        initDisc();

        // 给控制器赋值
        SetManagerThings();
    }
   
    /// <summary>
    /// Passes the built player, its controller, the player blocks, the out portals and the enemies
    /// to GameManager, so it runs last in InitScene.
    /// </summary>
    void SetManagerThings()
    {
        //给管理器，控制器进行初始化赋值
        GameManager.instance.InitSceneThings(this.player, playerCtrl, playerBlocks, outPortalList,  enemyList);

    }

    #region 炸弹出现处理



    /// <summary>
    /// Runs once per round, because isInitBomb blocks repeats until ClearSceneObj resets it.
    /// Positions come from enemyMapInfo's two bomb lists; if a needed list is empty, the method
    /// returns before setting isInitBomb. The enemy-side bomb appears after 12 to 20 seconds and,
    /// when bombNum is above 1, the player-side bomb appears after 6 to 13 seconds.
    /// </summary>
    private void InitBomb()
    {
        if (isInitBomb)
        {
            return;
        }

        if (bombNum >= 1)
        {
            if (enemyMapInfo.EnemyBoomsPos.Count == 0)
            {
                return;
            }

            float lifeTime = Random.Range(12f, 20f);
            int index = Random.Range(0, enemyMapInfo.EnemyBoomsPos.Count);
            enemyBomb = InitBombByPos(enemyMapInfo.EnemyBoomsPos[index]);
            enemyBombPos = enemyMapInfo.EnemyBoomsPos[index];
            // Invoke calls methods by name, so renaming ShowEnemyBomb or ShowPlayerBomb stops them
            // from being called without any compile error.
            Invoke("ShowEnemyBomb", lifeTime);

        }
        if (bombNum > 1)
        {
            if (enemyMapInfo.PlayerBoomsPos.Count == 0)
            {
                return;
            }

            float lifeTime = Random.Range(6f, 13f);
            int index = Random.Range(0, enemyMapInfo.PlayerBoomsPos.Count);
            playerBomb = InitBombByPos(enemyMapInfo.PlayerBoomsPos[index]);
            playerBombPos = enemyMapInfo.PlayerBoomsPos[index];
            Invoke("ShowPlayerBomb", lifeTime);
        }

        isInitBomb = true;
    }

    /// <summary>
    /// Creates a hidden bomb 5 units above pos, with a BombController whose blast position is
    /// routed to BombCallback.
    /// </summary>
    private GameObject InitBombByPos(Vector3 pos)
    {

        GameObject go = GameObject.Instantiate<GameObject>(ResourcesManager.getPrefab("Bomb"));
        go.transform.position = new Vector3(pos.x, pos.y + 5, pos.z);
        go.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        go.transform.eulerAngles = new Vector3(-33.84f, 160.7f, -10.8f);
        go.AddComponent<BombController>().SetCallback((blastPos) =>
        {
            BombCallback(blastPos);
        });
        go.gameObject.SetActive(false);
        return go;

    }
    /// <summary>
    /// The null check covers a bomb destroyed by ClearSceneObj before the delayed Invoke fires.
    /// </summary>
    private void ShowEnemyBomb()
    {
        if (enemyBomb != null)
        {
            enemyBomb.gameObject.SetActive(true);
        }
    }

    private void ShowPlayerBomb()
    {
        if (playerBomb != null)
        {
            playerBomb.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Breaks blocks and hits men within a squared distance of 0.8 of the blast, about 0.89 units.
    /// Enemy blocks are reported to GameManager.cubeTemas with true, player blocks with false and
    /// get a smoke effect, and men in range get Gonder. For example, a block 0.5 away on x and 0.5
    /// away on z has a squared distance of 0.5 and breaks, while one 1 unit away has 1 and is
    /// spared.
    /// </summary>
    private void BombCallback(Vector3 pos)
    {
        GameObject go;
        GameObject go2;
        for (int i = 0; i < enemyBlocks.Count; i++)
        {
            go = enemyBlocks[i].gameObject;
            float dis = (pos - go.transform.position).sqrMagnitude;
            if (dis < 0.8f)
            {


                GameManager.instance.cubeTemas(true, go.gameObject.name);
                go.gameObject.GetComponent<GhostBlock>().onBroke();
            }
        }
        for (int i = 0; i < playerBlocks.Count; i++)
        {
            go2 = playerBlocks[i].gameObject;
            if ((pos - go2.transform.position).sqrMagnitude < 0.8f)
            {
                GameManager.instance.cubeTemas(false, go2.gameObject.name);
                go2.gameObject.GetComponent<GhostBlock>().onBroke();
                go2.gameObject.GetComponent<GhostBlock>().LoadSmokeEffect(true);
            }
        }
        ManController man = null;
        for (int i = 0; i < enemyList.Count; i++)
        {
            man = enemyList[i];
            if ((pos - man.transform.position).sqrMagnitude < 0.8f)
            {
                man.Gonder();
            }
        }
    }
    #endregion

    #region 初始化 物件


    #region 初始化方块
    /// <summary>
    /// Player blocks come from playerMapInfo, while enemy blocks and scene objects come from
    /// enemyMapInfo.
    /// </summary>
    private void InitLevelBlocks()
    {
        InitPlayerBlocks(playerMapInfo);
        InitEnemyBlocks(enemyMapInfo);
        InitOtherObj();
    }
    /// <summary>
    /// Tags, names and colours each spawned player block, then revives its GhostBlock; the index in
    /// the name counts only spawned objects that carry a BlockInfo.
    /// </summary>
    private void InitPlayerBlocks(Map partMap)
    {
        playerBlocks.Clear();
        List<BlockInfo> blockInfos = InitSceneObj(partMap.playerBlocks);
        for (int i = 0; i < blockInfos.Count; i++)
        {
            blockInfos[i].gameObject.tag = "PlayerCup";
            blockInfos[i].gameObject.name = "PlayerBlock" + i;
            blockInfos[i].SetMaterial(partMap.playerColor);
            blockInfos[i].GetComponent<GhostBlock>().ParticleColor = partMap.playerColor;
            blockInfos[i].GetComponent<GhostBlock>().revive();
            playerBlocks.Add(blockInfos[i]);
        }
    }

    /// <summary>
    /// Same as InitPlayerBlocks but for the enemy side, which also calls StartPlay on each block.
    /// </summary>
    private void InitEnemyBlocks(Map partMap)
    {
        enemyBlocks.Clear();
        List<BlockInfo> blockInfos = InitSceneObj(partMap.enemyBlocks);
        for (int i = 0; i < blockInfos.Count; i++)
        {
            blockInfos[i].gameObject.tag = "EnemyCup";
            blockInfos[i].gameObject.name = "EnemyBlock" + i;
            blockInfos[i].SetMaterial(partMap.enemyColor);
            blockInfos[i].GetComponent<GhostBlock>().ParticleColor = partMap.enemyColor;
            blockInfos[i].GetComponent<GhostBlock>().revive();
            blockInfos[i].StartPlay();
            enemyBlocks.Add(blockInfos[i]);
        }
    }

    /// <summary>
    /// Pairs each spawned object with SceneObjs[i] by index; the pairing holds only while every
    /// scene object prefab has a BlockInfo, since InitSceneObj returns only those.
    /// </summary>
    private void InitOtherObj()
    {
        List<BlockInfo> blockInfos = InitSceneObj(enemyMapInfo.SceneObjs);
        BlockInfo blockInfo = null;
        for (int i = 0; i < blockInfos.Count; i++)
        {
            Block block = enemyMapInfo.SceneObjs[i];
            blockInfo = blockInfos[i];
            if (block.type == Block.Type.Portal)
            {
                blockInfo.SetDoorMaterial(block.color);
                blockInfo.doorType = block.doorType;
                if (blockInfo.doorType == DoorType.Out || blockInfo.doorType == DoorType.All)
                {
                    outPortalList.Add(blockInfo);
                    // DoorIdx stores the portal's index in SceneObjs, not its index in
                    // outPortalList.
                    blockInfo.DoorIdx = i;
                }
                else if (blockInfo.doorType == DoorType.In)
                    inPortalList.Add(blockInfo);

            }
            else
            {
                otherObjs.Add(blockInfo.gameObject);
            }

        }
    }

    /// <summary>
    /// 重置 玩家方块（ 由于敌方数量有输赢依据， 故而将其放于 GameManager里面处理了。。可能不大合适）
    /// </summary>
    /// <param name="playerBrokenBlockList"></param>
    public void ReInitPlayerBlocks(List<string> playerBrokenBlockList)
    {
        // Each name is compared against the enemyBlocks names; a match lowers block levels through
        // OnBlockCollider and then hides the block rather than destroying it, so ClearSceneObj
        // still destroys it later.
        for (int i = 0; i < playerBrokenBlockList.Count; i++)
        {
            for (int j = 0; j < enemyBlocks.Count; j++)
            {
                if (playerBrokenBlockList[i].Equals(enemyBlocks[j].name))
                {
                    OnBlockCollider(enemyBlocks[j].transform.position);
                    enemyBlocks[j].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ReInitPlayerBlocks for player blocks: matched ones go through OnBlockCollider, are
    /// hidden and get a smoke effect.
    /// </summary>
    public void ReInitEnemyBlocks(List<string> enemyBrokenList)
    {
        for (int i = 0; i < enemyBrokenList.Count; i++)
        {
            for (int j = 0; j < playerBlocks.Count; j++)
            {
                if (enemyBrokenList[i].Equals(playerBlocks[j].name))
                {
                    OnBlockCollider(playerBlocks[j].transform.position);
                    playerBlocks[j].gameObject.SetActive(false);
                    playerBlocks[j].gameObject.GetComponent<GhostBlock>().LoadSmokeEffect(false);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates one prefab per Block and returns, in map order, the BlockInfo of each that has
    /// one. Blocks with a groupId above 0 hang under a shared pivot at the group centre, whose
    /// BlockController moves the whole group; the first block of a group creates the pivot, and
    /// later ones are parented and added with AddChild. Ungrouped blocks sit directly under
    /// levelDesign and get their own BlockController with GroupId 0.
    /// </summary>
    private List<BlockInfo> InitSceneObj(List<Block> objs)
    {
        GameObject go = null;
        GameObject groupPointGo = null;
        Dictionary<int, Vector3> groupPointMap = CalGroupPos(objs);
        List<BlockInfo> blocks = new List<BlockInfo>();
        BlockInfo blockInfo = null;
        Dictionary<int, BlockController> blockControllerMap = new Dictionary<int, BlockController>();

        foreach (Block b in objs)
        {
            go = GameObject.Instantiate<GameObject>(ResourcesManager.getPrefab(Block.typeToName(b.type)));
            // CalGroupPos has an entry for every groupId in objs, including 0, so this lookup
            // always finds a centre.
            b.blockRunningData.rotatePoint = groupPointMap[b.blockRunningData.groupId];
            go.transform.position = b.pos;
            go.transform.rotation = Quaternion.Euler(b.rotation.x, b.rotation.y, b.rotation.z);
            go.transform.localScale = b.scale;
            blockInfo = go.GetComponent<BlockInfo>();
            if (blockInfo != null)
            {
                blockInfo.UseGravity = true;
                blocks.Add(blockInfo);
            }
            if (b.blockRunningData.groupId > 0)     //分组管理
            {
                if (!blockControllerMap.ContainsKey(b.blockRunningData.groupId))
                {
                    groupPointGo = new GameObject();
                    groupPointGo.transform.parent = levelDesign.transform;
                    groupPointGo.name = "GroupId_" + b.blockRunningData.groupId;
                    // Pivots go into otherObjs so that ClearSceneObj destroys them with the round.
                    otherObjs.Add(groupPointGo);
                    // The pivot takes the group centre's x and z but levelDesign's local y.
                    groupPointGo.transform.position = new Vector3(b.blockRunningData.rotatePoint.x, levelDesign.transform.localPosition.y, b.blockRunningData.rotatePoint.z);
                    BlockController bc = groupPointGo.AddComponent<BlockController>();
                    bc.InitBlock(b.blockRunningData);
                    bc.GroupId = b.blockRunningData.groupId;
                    blockControllerMap.Add(b.blockRunningData.groupId, bc);
                    go.transform.parent = groupPointGo.transform;
                }
                else
                {
                    go.transform.parent = blockControllerMap[b.blockRunningData.groupId].transform;
                    blockControllerMap[b.blockRunningData.groupId].AddChild(blockInfo);
                }
            }
            else
            {
                go.transform.parent = levelDesign.transform;
                if (blockInfo != null)
                {
                    BlockController bc = blockInfo.gameObject.AddComponent<BlockController>();
                    bc.InitBlock(b.blockRunningData);
                    bc.GroupId = 0;
                }
            }
        }
        return blocks;
    }
    /// <summary>
    /// Averages x and z over the blocks of each groupId and takes y from levelDesign's local
    /// position. For example, two blocks of group 2 at x 1 and 3 and z 2 and 4 give (2, y, 3).
    /// </summary>
    private Dictionary<int, Vector3> CalGroupPos(List<Block> blocksInfo)
    {
        Dictionary<int, List<Block>> groupMap = new Dictionary<int, List<Block>>();
        List<Block> groupBlocks = null;
        for (int i = 0; i < blocksInfo.Count; i++)
        {
            Block b = blocksInfo[i];
            if (!groupMap.ContainsKey(b.blockRunningData.groupId))
            {
                groupBlocks = new List<Block>();
                groupMap.Add(b.blockRunningData.groupId, groupBlocks);
            }
            else
            {
                groupBlocks = groupMap[b.blockRunningData.groupId];
            }
            groupBlocks.Add(b);
            groupMap[b.blockRunningData.groupId] = groupBlocks;
        }
        Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        float sumX = 0.0f;
        float sumZ = 0.0f;
        foreach (KeyValuePair<int, List<Block>> kv in groupMap)
        {
            for (int i = 0; i < kv.Value.Count; i++)
            {
                sumX += kv.Value[i].pos.x;
                sumZ += kv.Value[i].pos.z;
            }
            points.Add(kv.Key, new Vector3(sumX / kv.Value.Count, levelDesign.transform.localPosition.y, sumZ / kv.Value.Count));
            // The sums are reset so that each centre uses only its own group's blocks.
            sumX = 0.0f;
            sumZ = 0.0f;
        }
        return points;
    }
    #endregion

    #region 初始化敌人

    /// <summary>
    /// Creates men from the current enemyList count up to aiNum, placing man i at enemyPos[i], so
    /// enemyPos needs at least aiNum entries. In pvp each man gets a PVPAIController, which is also
    /// stored on GameManager, and in pve the global enemy type; both receive the ball and the
    /// player. Every man, new or kept, is then recoloured.
    /// </summary>
    private void InitEnemy()
    {

        for (int i = enemyList.Count; i < enemyMapInfo.aiNum; i++)
        {

            GameObject enemy = GameObject.Instantiate<GameObject>(ResourcesManager.getPrefab("Man"));
            enemy.tag = "Enemy";
            enemy.transform.position = enemyMapInfo.enemyPos[i].pos;
            // The start arrows are hidden on enemies; InitPlayer turns the first one on for the
            // player.
            enemy.transform.Find("Stickman/effect_startgame_arrow").gameObject.SetActive(false);
            enemy.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(false);
            
            ManController ctrl = null;
            if (GameManager.instance.CurGameType == GameManager.GameType.pvp)
            {
                ctrl = enemy.AddComponent<PVPAIController>();
                ctrl.InitPlayer(false, ball,player);
                GameManager.instance.pvpEnemy = (PVPAIController)ctrl;
            }
            else
            {
                ctrl = enemy.AddComponent<global::enemy>();
                ctrl.InitPlayer(false, ball, player);
            }
            enemyList.Add(ctrl);
        }
        for (int i = 0; i < enemyList.Count; i++)
        {
            // The map's colour text is upper-cased before the material lookup.
            enemyList[i].transform.Find("Stickman/StickMan").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(enemyMapInfo.enemyColor.ToUpper());
        }
    }
    #endregion

    #region 初始化玩家
    /// <summary>
    /// Spawns the player once and reuses it via ReInit afterwards, then resets its animation,
    /// rotation, tag, position at /Pos/player_pos and colour every round. In pvp it also decides
    /// with a 50% chance whether the player goes first; Random.Range(0, 2) returns 0 or 1 because
    /// the int upper bound is excluded.
    /// </summary>
    private void InitPlayer()
    {
        if (player == null)
        {
            player = GameObject.Instantiate<GameObject>(ResourcesManager.getPrefab("Man"));
            playerCtrl = player.gameObject.AddComponent<PlayerController>();
        }
        else
        {
            playerCtrl.ReInit();
            player.SetActive(true);
        }
        if (GameManager.instance.CurGameType == GameManager.GameType.pvp)
        {
            if (Random.Range(0, 2) == 0)
            {
                GameManager.instance.isPlayerFirstInPvp = true;
            }
            else
            {
                GameManager.instance.isPlayerFirstInPvp = false;
            }

            playerCtrl.InitPlayer(true, ball, null);

        }
        else
        {
            playerCtrl.InitPlayer(true, ball,null);
        }

        playerCtrl.SetTrigger("Reset");
        playerCtrl.ResetRotation();
        player.gameObject.tag = "Player";
        player.transform.position = GameObject.Find("/Pos/player_pos").transform.position;
        player.transform.localRotation = Quaternion.Euler(0.0f, 0f, 0.0f);
        player.transform.Find("Stickman/StickMan").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(playerMapInfo.playerColor.ToUpper());
        player.transform.Find("Stickman/effect_startgame_arrow").gameObject.SetActive(true);
        player.transform.Find("Stickman/effect_startgame_arrow_1").gameObject.SetActive(false);

    }
    #endregion

    #region 初始化DISC


    /// <summary>
    /// Puts the disc half a unit behind the player on z and keeps its current height.
    /// </summary>
    private void initDisc()
    {
        ball.gameObject.SetActive(true);
        ball.transform.position = new Vector3(player.transform.position.x, ball.transform.position.y, player.transform.position.z - 0.5f);
    }
    #endregion

    #endregion

    /// <summary>
    /// Finds enemy blocks within 0.05 units of blockPos on both x and z, ignoring height, and
    /// lowers their level by one but never below 1: level 3 becomes 2 and level 1 stays 1. A block
    /// with its own controller is paused for a second if it runs UpDownState; a grouped block uses
    /// the controller on its pivot instead, which is lowered for the whole group.
    /// </summary>
    public void OnBlockCollider(Vector3 blockPos)
    {
        BlockInfo blockInfo = null;
        BlockController bc = null;
        // The list keeps controllers paused by earlier calls until EnableBlockCtrl re-enables and
        // clears them.
        for (int i = 0; i < enemyBlocks.Count; i++)
        {
            blockInfo = enemyBlocks[i];
            bc = blockInfo.gameObject.GetComponent<BlockController>();
            if (Mathf.Abs(blockInfo.transform.position.x - blockPos.x) < 0.05f && Mathf.Abs(blockInfo.transform.position.z - blockPos.z) < 0.05f)
            {
                if (bc != null)
                {
                    if (bc.RunType == BlockRunType.UpDownState)
                    {
                        enableBlockCtrls.Add(bc);
                        bc.enabled = false;
                        Invoke("EnableBlockCtrl", 1.0f);
                    }
                    bc.Level = bc.Level <= 1 ? 1 : (bc.Level - 1);
                }
                else
                {
                    BlockController rootBc = blockInfo.gameObject.GetComponentInParent<BlockController>();
                    if (rootBc.RunType == BlockRunType.UpDownState)
                    {
                        enableBlockCtrls.Add(rootBc);
                        rootBc.enabled = false;
                    }
                    // This is scheduled even when nothing was paused; EnableBlockCtrl then just
                    // clears the list.
                    Invoke("EnableBlockCtrl", 1.0f);

                    rootBc.Level = rootBc.Level <= 1 ? 1 : (rootBc.Level - 1);
                }
                blockInfo.useGravity = true;
                blockInfo.Level = blockInfo.Level <= 1 ? 1 : (blockInfo.Level - 1);
            }
        }


    }





    /// <summary>
    /// Re-enables every controller paused so far and empties the list, so several hits within the
    /// same second are all woken together.
    /// </summary>
    private void EnableBlockCtrl()
    {
        for (int i = 0; i < enableBlockCtrls.Count; i++)
        {
            enableBlockCtrls[i].enabled = true;
        }
        enableBlockCtrls.Clear();
    }




    /// <summary>
    /// Lowers each visible bomb toward its target by at most 0.1 units per frame; from the 5 unit
    /// spawn height, that takes 50 frames.
    /// </summary>
    private void LateUpdate()
    {
        if (playerBomb != null && playerBomb.gameObject.activeSelf)
        {
            playerBomb.transform.position = Vector3.MoveTowards(playerBomb.transform.position, playerBombPos, 0.1f);
        }

        if (enemyBomb != null && enemyBomb.gameObject.activeSelf)
        {
            enemyBomb.transform.position = Vector3.MoveTowards(enemyBomb.transform.position, enemyBombPos, 0.1f);
        }
    }

}
