// The player that stands in for Unity's player and scenes: the prefabs the scripts load by path
// (Resources.Load / LoadAll), built as assets on first load, and the prefab assets that scene
// inspector fields reference (under player/).
using System.Collections.Generic;
using ClientUnit.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Prefabs
    {
        public const string LevelMetr = "player/level_metr";
        public const string BoardCrack = "player/board_crack";
        public const string LeaguesPlayer = "player/window_leagues_player";
        public const string FxGetCoin = "player/fx_get_coin";

        /// <summary>Pixel height and pixels per unit of each of a body block's two back sprites.</summary>
        public const float BlockBackPixels = 1024f;
        public const float BlockBackPixelsPerUnit = 100f;

        private static readonly HashSet<string> ballSkins = new HashSet<string>();

        public static void Register()
        {
            ballSkins.Clear();
            Engine.RegisterPrefab("net_client", () =>
            {
                GameObject go = new GameObject("net_client");
                go.AddComponent<NetClient>();
                go.AddComponent<UserBehaviour>();
                return go;
            });

            Engine.RegisterPrefab("main_prefabs/shop/shop_skin", BuildShopSkin);
            Engine.RegisterPrefab("main_prefabs/interface/top_panel_enemy_icon", () =>
            {
                GameObject go = new GameObject("top_panel_enemy_icon");
                go.AddComponent<Image>();
                return go;
            });
            Engine.RegisterPrefab("main_prefabs/interface/window_credits_name", () =>
            {
                GameObject go = new GameObject("window_credits_name");
                go.AddComponent<Text>().font = Make.Chewy;
                return go;
            });
            Engine.RegisterPrefab("main_prefabs/other/fx_star", () => BuildParticles("fx_star"));
            Engine.RegisterPrefab("main_prefabs/other/fx_spray", () => BuildParticles("fx_spray"));
            Engine.RegisterPrefab("main_prefabs/other/pipe_drop", BuildPipeDrop);

            // Block.cs matches each level element's item type to a prefab of that name.
            Engine.RegisterPrefab("block_prefabe/body_block", BuildBodyBlock);
            Engine.RegisterPrefab("block_prefabe/body_block_end", BuildBodyBlockEnd);
            Engine.RegisterPrefab("block_prefabe/pipe", BuildPipe);
            Engine.RegisterPrefab("block_prefabe/coin", BuildCoin);
            Engine.RegisterPrefab("block_prefabe/pipe_wind", BuildPipeWind);
            Engine.RegisterPrefab("block_prefabe/frog", BuildFrog);
            Engine.RegisterPrefab("block_prefabe/rat", BuildRat);
            Engine.RegisterPrefab("block_prefabe/fx_smoke", () => BuildParticles("fx_smoke"));
            Engine.RegisterPrefab("block_prefabe/check_tutorial", BuildCheckTutorial);
            Engine.RegisterPrefab("block_prefabe/secretroom", BuildSecretRoom);
            Engine.RegisterPrefab("block_prefabe/line_edge", () =>
            {
                GameObject go = new GameObject("line_edge");
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                return go;
            });

            Engine.RegisterPrefab(LevelMetr, () =>
            {
                GameObject go = new GameObject("level_metr");
                Make.Mesh("level_metr_text", go, "0 m");
                return go;
            });
            Engine.RegisterPrefab(BoardCrack, () =>
            {
                GameObject go = new GameObject("board_crack_sprite");
                go.AddComponent<SpriteRenderer>();
                Make.Sprite("board_crack_glow_sprite", go);
                return go;
            });
            Engine.RegisterPrefab(LeaguesPlayer, BuildLeaguesPlayerRow);
            Engine.RegisterPrefab(FxGetCoin, () => BuildParticles("fx_get_coin"));
        }

        /// <summary>main_prefabs/ball/ball_SKIN for each skin id not registered yet.</summary>
        public static void RegisterBalls(IEnumerable<string> skins)
        {
            foreach (string skin in skins)
            {
                if (ballSkins.Add(skin))
                {
                    string id = skin;
                    Engine.RegisterPrefab("main_prefabs/ball/ball_" + id, () => BuildBall(id));
                }
            }
        }

        // ------------------------------------------------------------ builders

        private static GameObject BuildBall(string skin)
        {
            GameObject go = new GameObject("ball_" + skin);
            go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            Ball ball = go.AddComponent<Ball>();
            // Both bodies wait kinematic for the flight's first tap (Ball).
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<PolygonCollider2D>();
            go.AddComponent<Animator>();
            go.AddComponent<WindowsEvent>();
            go.AddComponent<SpriteRenderer>();
            Make.Sprite("ball_sprite", go);
            GameObject bottom = Make.Obj("ball_bottom", go, new Vector3(0f, -1.2f, 0f));
            ball.ballBottomRigidbody = bottom.AddComponent<Rigidbody2D>();
            ball.ballBottomRigidbody.isKinematic = true;
            bottom.AddComponent<PolygonCollider2D>();
            GameObject collider = Make.Obj("ball_collider", go);
            collider.AddComponent<CircleCollider2D>().isTrigger = true;
            Placeholders.Fill(go);
            return go;
        }

        private static GameObject BuildShopSkin()
        {
            GameObject go = new GameObject("shop_skin");
            ShopSkin shop = go.AddComponent<ShopSkin>();
            shop.ballSkinGroup = Make.Obj("ball_skin_group", go);
            shop.ballSkinGroup.AddComponent<Animator>();
            shop.ballSkinBack = Make.Obj("ball_skin_back", shop.ballSkinGroup);
            shop.ballSkinBack.AddComponent<Image>();
            shop.ballSkinBackglow = Make.Obj("ball_skin_backglow", shop.ballSkinGroup);
            shop.ballSkinBackglow.AddComponent<Image>();
            shop.ballSkinOverglow = Make.Obj("ball_skin_overglow", shop.ballSkinGroup);
            shop.ballSkinOverglow.AddComponent<Image>();
            Placeholders.Fill(go);
            return go;
        }

        private static GameObject BuildParticles(string name)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        private static GameObject BuildPipeDrop()
        {
            GameObject go = new GameObject("pipe_drop");
            go.AddComponent<Animator>();
            Drop drop = go.AddComponent<Drop>();
            go.AddComponent<WindowsEvent>();
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<CircleCollider2D>();
            drop.spriteDrop = Make.Sprite("sprite_drop", go).gameObject;
            return go;
        }

        private static GameObject BuildBodyBlock()
        {
            GameObject go = new GameObject("body_block");
            BodyBlock body = go.AddComponent<BodyBlock>();
            body.boardBack_1 = Make.Sprite("board_back_1", go, BlockBackPixels, BlockBackPixelsPerUnit).gameObject;
            body.boardBack_2 = Make.Sprite("board_back_2", go, BlockBackPixels, BlockBackPixelsPerUnit).gameObject;
            body.boardBack_2.transform.localPosition = new Vector3(0f, BlockBackPixels / BlockBackPixelsPerUnit, 0f);
            body.boardPipeGroup = Make.Obj("board_pipe_group", go);
            body.coinGroup = Make.Obj("coin_group", go);
            body.fxSmoke = Make.Obj("fx_smoke_group", go);
            return go;
        }

        /// <summary>The last block: a body with the finish zone and the board that lifts the ball away.</summary>
        private static GameObject BuildBodyBlockEnd()
        {
            GameObject go = BuildBodyBlock();
            go.name = "body_block_end";
            go.AddComponent<Animator>();
            BlockEnd end = go.AddComponent<BlockEnd>();
            end.boardBackLeafLeft = Make.Obj("board_back_leaf_left", go);
            end.boardBackLeafLeft.AddComponent<Animator>();
            end.boardBackLeafRight = Make.Obj("board_back_leaf_right", go);
            end.boardBackLeafRight.AddComponent<Animator>();
            GameObject board = Make.Obj("board_final_ball", go, new Vector3(0f, 10f, 0f));
            board.AddComponent<Animator>();
            board.AddComponent<WindowsEvent>();
            GameObject zone = Make.Obj("finish_zone", go, new Vector3(0f, 8f, 0f));
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.AddComponent<FinishZone>();
            return go;
        }

        private static GameObject BuildPipe()
        {
            GameObject go = new GameObject("pipe");
            go.AddComponent<Pipe>();
            go.AddComponent<PolygonCollider2D>();
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        private static GameObject BuildCoin()
        {
            GameObject go = new GameObject("coin");
            Coins coins = go.AddComponent<Coins>();
            coins.fxPrefabeGetCoin = (GameObject)Resources.Load(FxGetCoin);
            go.AddComponent<PolygonCollider2D>().isTrigger = true;
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        private static GameObject BuildPipeWind()
        {
            // Wind acts only on its child named board_pipe_wind.
            GameObject go = new GameObject("pipe_wind");
            go.AddComponent<SpriteRenderer>();
            GameObject wind = Make.Obj("board_pipe_wind", go);
            wind.AddComponent<BoxCollider2D>().isTrigger = true;
            wind.AddComponent<Wind>();
            return go;
        }

        private static GameObject BuildFrog()
        {
            GameObject go = new GameObject("frog");
            go.tag = "frog";
            go.AddComponent<Animator>();
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            Frog frog = go.AddComponent<Frog>();
            frog.frogInsectsFx = Make.Obj("frog_insects_fx", go);
            frog.frogInsectsFx.AddComponent<ParticleSystem>();
            GameObject sound = Make.Obj("frog_collider_sound", go);
            sound.AddComponent<BoxCollider2D>().isTrigger = true;
            frog.frogColliderSound = sound.AddComponent<FrogColliderSound>();
            GameObject body = Make.Obj("frog_collider", go);
            body.AddComponent<PolygonCollider2D>();
            body.AddComponent<FrogCollider>();
            return go;
        }

        private static GameObject BuildRat()
        {
            GameObject go = new GameObject("rat");
            GameObject rat = Make.Obj("rat", go);
            rat.AddComponent<Animator>();
            rat.AddComponent<SpriteRenderer>();
            rat.AddComponent<PolygonCollider2D>();
            rat.AddComponent<Pipe>();
            GameObject jump = Make.Obj("rat_jump_collider", go);
            jump.AddComponent<BoxCollider2D>().isTrigger = true;
            return go;
        }

        private static GameObject BuildCheckTutorial()
        {
            GameObject go = new GameObject("check_tutorial");
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<CheckTutorial>();
            return go;
        }

        private static GameObject BuildSecretRoom()
        {
            GameObject go = new GameObject("secretroom");
            go.AddComponent<SpriteRenderer>();
            GameObject input = Make.Obj("board_input_room", go);
            input.AddComponent<BoxCollider2D>().isTrigger = true;
            input.AddComponent<SecretRoomBoard>();
            GameObject output = Make.Obj("board_output_room", go);
            BoxCollider2D outputCollider = output.AddComponent<BoxCollider2D>();
            outputCollider.isTrigger = true;
            outputCollider.enabled = false;
            output.AddComponent<SecretRoomBoard>();
            GameObject move = Make.Obj("board_ball_move_left", go);
            move.AddComponent<Animator>();
            move.AddComponent<WindowsEvent>();
            return go;
        }

        private static GameObject BuildLeaguesPlayerRow()
        {
            GameObject go = new GameObject("window_leagues_player");
            WindowLeaguesPlayer row = go.AddComponent<WindowLeaguesPlayer>();
            row.button = Make.Obj("button", go).AddComponent<Button>();
            Make.Obj("window_leagues_player_back_top", go).AddComponent<Image>();
            Make.Obj("window_leagues_player_back_other", go).AddComponent<Image>();
            row.nameLabel = TextWithOutline("name_label", go);
            row.bestHeightValue = TextWithOutline("best_height_value", go);
            row.number = TextWithOutline("number", go);
            row.icon = Make.Obj("icon", go).AddComponent<Image>();
            row.iconFrame = Make.Obj("icon_frame", go).AddComponent<Image>();
            row.iconFrameMe = Make.Obj("icon_frame_me", go).AddComponent<Image>();
            row.iconFrameMe.enabled = false;
            return go;
        }

        private static Text TextWithOutline(string name, GameObject parent)
        {
            Text text = Make.Label(name, parent, string.Empty);
            text.gameObject.AddComponent<Outline>();
            return text;
        }
    }
}
