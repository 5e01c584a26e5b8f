/*
 * Drives a wandering swim for one creature inside a box, stepping only on the physics tick. Start
 * reads the scene name from a tagged marker object, picks a tuning profile from substrings of this
 * object's name, places it at a random point with a random facing, and calls addForce for the
 * first velocity. FixedUpdate then repeats a cycle: a wait of nowWaitingCount steps coasting on
 * the shrinking prevMove, then count steps adding the decaying move, after which addForce draws
 * new counts and a new velocity. Every step clamps the position to the box, reversing velocity at
 * most walls, and eases the local rotation toward a heading and tilt taken from move.
 */
using UnityEngine;

public class FishMove : MonoBehaviour {

    /// <summary>
    /// Name of the first "Field"-tagged object whose name contains "area_reference"; it stays null
    /// when none matches, and then the scene cases in Start change nothing, so the box keeps its
    /// field values.
    /// </summary>
    private string thisSceneName;

    /// <summary>
    /// Ground movers keep full speed for a whole burst with no 0.99 decay, get no 0.01 minimum
    /// horizontal speed, skip the vertical steering in addForce, bounce on their own LimitTop and
    /// LimitBottom, and do not turn while waiting.
    /// </summary>
    public bool isGroundMove = false;
    /// <summary>
    /// When set, tilt is at most 5 degrees either way instead of 30, since rotation.z is 5 or 30
    /// times rotatePer.
    /// </summary>
    public bool isZRotateFixed = false;
    /// <summary>
    /// Switches to upward pulses under constant gravity, no reversal at side walls, and a fresh
    /// pulse on each floor hit.
    /// </summary>
    public bool isJellyFish = false;
    /// <summary>
    /// Fraction of the remaining angle that each Slerp step closes; 0.1 closes a tenth of the gap
    /// per fixed step.
    /// </summary>
    public float changeTime = 0.1f;

    /// <summary>
    /// Wait and burst lengths are counted in fixed steps; each cycle draws an integer
    /// Random.Range(base, base + extra), which excludes the top, so 5 and 10 give 5 to 14 waiting
    /// steps.
    /// </summary>
    public int WaitingCount = 5;
    public int AddRandomWaitingCount = 10;
    public int MoveTime = 80;
    public int AddRandomMoveTime = 40;

	/// <summary>
	/// Each new burst reverses horizontal direction with probability 1 / KeepDirectionPower: 2
	/// gives one in two, 100 one in a hundred, and 1 flips every time.
	/// </summary>
	public int KeepDirectionPower = 3;
	/// <summary>
	/// Working local position, advanced here and written to the transform once per fixed step.
	/// </summary>
	private Vector3 position;
    /// <summary>
    /// Target Euler angles, rebuilt every fixed step with x forced to 0.
    /// </summary>
    private Vector3 rotation;
    /// <summary>
    /// Steps left in the current burst.
    /// </summary>
    private int count;
    /// <summary>
    /// Steps left to wait before the burst starts moving.
    /// </summary>
    private int nowWaitingCount;
    private int allWaitingCount;
    /// <summary>
    /// Per-step velocity of the current burst; free swimmers lose 1% of it each step.
    /// </summary>
    private Vector3 move;
    /// <summary>
    /// Velocity left at the end of the previous burst; it is added each waiting step while
    /// shrinking by 5% per step, so the creature coasts before the next push.
    /// </summary>
    private Vector3 prevMove;
    /// <summary>
    /// Per-axis ceiling for a new burst velocity: x is drawn in [0, x], y in [-y, y] and z in [-z,
    /// z], then signed and offset in addForce.
    /// </summary>
    public Vector3 FirstSpeedRange = new Vector3(0.03f, 0.01f, 0.02f);
    private Vector3 firstSpeed;
    /// <summary>
    /// Vertical draw bounds, narrowed to one sign when a free swimmer is outside its band.
    /// </summary>
    private float rangeMin;
    private float rangeMax;
    /// <summary>
    /// Tilt fraction, move.y over FirstSpeedRange.y, so between -1 and 1 for non-jellyfish;
    /// multiplied by 30 or 5 to get the z angle.
    /// </summary>
    private float rotatePer;
    /// <summary>
    /// True means the next burst moves toward negative x, the LimitRight side.
    /// </summary>
    private bool isRightDirection;
    /// <summary>
    /// While set, jellyfish tilt follows their rising speed each step and drops to 0 once they
    /// sink.
    /// </summary>
    private bool isJellyRotateControll = true;
    /// <summary>
    /// Subtracted from a jellyfish's move.y on every fixed step, waiting or not; 0.014 of pure jump
    /// speed alone would be used up in 280 steps.
    /// </summary>
    private float jellyGravity = 0.00005f;
    /// <summary>
    /// Minimum upward speed of each jellyfish pulse, added to a random 0 to FirstSpeedRange.y.
    /// </summary>
    private float jellyjump = 0.014f;

    /// <summary>
    /// Box in local space: LimitLeft is the largest x and LimitRight the smallest, LimitFront the
    /// largest z and LimitBack the smallest. The y pair steers new vertical velocities, shortens
    /// bursts spent outside it, and for ground movers is also the bounce band.
    /// </summary>
    public float LimitLeft = 5.9f;
    public float LimitRight = -5.9f;
    public float LimitTop = 3.6f;
    public float LimitBottom = 1.8f;
    public float LimitFront = -6.5f;
    public float LimitBack = -9.2f;
    /// <summary>
    /// Fixed tank heights for the two scene layouts; free swimmers bounce only at these, so they
    /// can leave their own y band and are steered back by addForce.
    /// </summary>
    private float AquariumTop = 3.6f;
    private float AquariumBottom = 1.8f;
    private float GrandAquariumTop = 8.8f;
    private float GrandAquariumBottom = 1.2f;

    private GameObject[] thisScene;
    private GameObject objFish;

    void Start(){
        if (thisScene == null)
        {
                // Both scene marker names contain "area_reference", so the first match in the
                // returned array wins; the switches below then compare the exact name.
                thisScene = GameObject.FindGameObjectsWithTag("Field");

                foreach (GameObject obj in thisScene)
                {
                    // 生きた水族館・グランドハーバー
                    if (obj.name.Contains("area_reference"))
                    {
                        thisSceneName = obj.name;
                        break;
                    }
                }
            }

            // The profile comes from the first name test below that matches, in order; a name
            // matching none falls to the last branch.
            objFish = this.gameObject;

        // 小魚=small
        if (objFish.name.Contains("SmallFish_"))
        {
            // Every profile sets common values first, then the scene case sets the box and
            // sometimes overrides speed or timing. Small fish: bursts of 50 to 89 steps, waits of
            // 5 to 14, starting horizontal speed 0.01 to 0.055 per step.
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 50;
            AddRandomMoveTime = 40;
            KeepDirectionPower = 2;

            isZRotateFixed = false;

            this.FirstSpeedRange.x = 0.045f;
            this.FirstSpeedRange.y = 0.02f;
            this.FirstSpeedRange.z = 0.02f;

            changeTime = 0.15f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.5f;
                    LimitBottom = 1.8f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 4.8f;
                    LimitBottom = 1.0f;
                    LimitFront = -11.5f;
                    LimitBack = -15.5f;
                    break;
            }

        }
        // 中小=medium
        else if (objFish.name.Contains("MiddleFish_"))
        {
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 150;
            AddRandomMoveTime = 40;
            KeepDirectionPower = 4;

            isZRotateFixed = false;

            this.FirstSpeedRange.x = 0.025f;
            this.FirstSpeedRange.y = 0.01f;
            this.FirstSpeedRange.z = 0.02f;

            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.4f;
                    LimitBottom = 2.7f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    // This scene case also replaces the timing and speeds set above: bursts of 40
                    // to 139 steps, with direction kept seven bursts in eight.
                    WaitingCount = 5;
                    AddRandomWaitingCount = 10;
                    MoveTime = 40;
                    AddRandomMoveTime = 100;
                    KeepDirectionPower = 8;
                    FirstSpeedRange.x = 0.05f;
                    FirstSpeedRange.y = 0.03f;
                    FirstSpeedRange.z = 0.02f;
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 6.3f;
                    LimitBottom = 2.0f;
                    LimitFront = -12.0f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // 大魚=big
        else if (objFish.name.Contains("BigFish_"))
        {
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 60;
            AddRandomMoveTime = 60;
            // Big fish flip direction only about one burst in a hundred.
            KeepDirectionPower = 100;

            isZRotateFixed = true;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    // Big fish get their speed range only in the scene cases; under an unknown
                    // scene name the field values stay.
                    changeTime = 0.05f;
                    FirstSpeedRange.x = 0.007f;
                    FirstSpeedRange.y = 0.001f;
                    FirstSpeedRange.z = 0.001f;
                    LimitLeft = 5.7f;
                    LimitRight = -5.7f;
                    LimitTop = 3.6f;
                    LimitBottom = 2.3f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    changeTime = 0.05f;
                    WaitingCount = 5;
                    AddRandomWaitingCount = 5;
                    FirstSpeedRange.x = 0.02f;
                    FirstSpeedRange.y = 0.005f;
                    FirstSpeedRange.z = 0.003f;
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 8.5f;
                    LimitBottom = 6.5f;
                    LimitFront = -12.0f;
                    LimitBack = -15.5f;
                    break;
            }

        }
        // カニ=crab
        else if (objFish.name.Contains("Crab_"))
        {
            isGroundMove = true;

            // Long rests of 300 to 479 steps between slow walks of 420 to 539 steps.
            WaitingCount = 300;
            AddRandomWaitingCount = 180;
            MoveTime = 420;
            AddRandomMoveTime = 120;
            KeepDirectionPower = 2;

            isZRotateFixed = true;

            FirstSpeedRange.x = 0.005f;
            // A zero vertical range makes every drawn move.y 0.
            FirstSpeedRange.y = 0;
           
            FirstSpeedRange.z = 0.003f;
            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 6.5f;
                    LimitRight = -6.5f;
                    // Equal top and bottom pin the crab to one floor height, since RandomPosition
                    // and ReverseCheckY both land on that value.
                    LimitTop = 1.55f;
                    LimitBottom = 1.55f;
                    LimitFront = -6.0f;
                    LimitBack = -7.8f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    LimitLeft = 7.3f;
                    LimitRight = -7.3f;
                    LimitTop = 0.95f;
                    LimitBottom = 0.95f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    FirstSpeedRange.x = 0.012f;
                    FirstSpeedRange.y = 0;
                    FirstSpeedRange.z = 0.006f;
                    break;
            }

        }
        // 貝=shell
        else if (objFish.name.Contains("Shell_"))
        {
            isGroundMove = true;

            WaitingCount = 1;
            AddRandomWaitingCount = 10;
            // 1000 is the cap LimitRangeValue allows, so shell bursts run 1000 to 1119 steps.
            MoveTime = 1000;
            AddRandomMoveTime = 120;
            KeepDirectionPower = 2;

            isZRotateFixed = true;

            FirstSpeedRange.x = 0.001f;
            FirstSpeedRange.y = 0;
            FirstSpeedRange.z = 0.0005f;
            changeTime = 0.025f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 6.5f;
                    LimitRight = -6.5f;
                    LimitTop = 1.55f;
                    LimitBottom = 1.55f;
                    LimitFront = -6.5f;
                    LimitBack = -8.6f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    LimitLeft = 7.3f;
                    LimitRight = -7.3f;
                    LimitTop = 0.95f;
                    LimitBottom = 0.95f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }

        }
        // クラゲ=jellyfish
        else if (objFish.name.Contains("JellyFish_"))
        {
            isGroundMove = false;

            // Jellyfish wait 10 to 14 steps and pulse for 400 to 599.
            WaitingCount = 10;
            AddRandomWaitingCount = 5;
            MoveTime = 400;
            AddRandomMoveTime = 200;
            KeepDirectionPower = 2;

            isZRotateFixed = false;
            isJellyFish = true;

            FirstSpeedRange.x = 0.015f;
            FirstSpeedRange.y = 0.01f;
            FirstSpeedRange.z = 0.02f;
            changeTime = 0.05f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 6.5f;
                    LimitRight = -6.5f;
                    LimitTop = 3.8f;
                    LimitBottom = 2f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    // Here pulses last 200 to 699 steps.
                    MoveTime = 200;
                    AddRandomMoveTime = 500;
                    FirstSpeedRange.x = 0.02f;
                    FirstSpeedRange.y = 0.01f;
                    FirstSpeedRange.z = 0.02f;
                    LimitLeft = 7.3f;
                    LimitRight = -7.3f;
                    LimitTop = 8.5f;
                    LimitBottom = 2f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // プレコ=パイプ状アクリルオブジェクトその１～３
        else if (objFish.name.Contains("Pleco_"))
        {
            isGroundMove = true;

            WaitingCount = 300;
            AddRandomWaitingCount = 120;
            MoveTime = 300;
            AddRandomMoveTime = 120;
            KeepDirectionPower = 5;

            isZRotateFixed = false;

            FirstSpeedRange.x = 0.02f;
            FirstSpeedRange.y = 0.002f;
            FirstSpeedRange.z = 0.003f;
            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 6.5f;
                    LimitRight = -6.5f;
                    // A band only 0.009 tall keeps the creature at nearly one height.
                    LimitTop = 1.731f;
                    LimitBottom =1.722f;
                    LimitFront = -6.5f;
                    LimitBack = -8.6f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    FirstSpeedRange.x = 0.035f;
                    FirstSpeedRange.y = 0.0015f;
                    FirstSpeedRange.z = 0.003f;
                    LimitLeft = 7.3f;
                    LimitRight = -7.3f;
                    LimitTop =1.181f;
                    LimitBottom = 1.172f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }

        }
        // ゆっくり上昇
        else if (objFish.name.Contains("SlowlyUpperFish_"))
        {
            isGroundMove = false;

            // Waiting counts and speeds are set only in the scene cases; 200 flips direction about
            // once in 200 bursts.
            MoveTime = 60;
            AddRandomMoveTime = 60;
            KeepDirectionPower = 200;

            isZRotateFixed = true;
            changeTime = 0.05f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    changeTime = 0.05f;
                    WaitingCount = 5;
                    AddRandomWaitingCount = 10;
                    FirstSpeedRange.x = 0.007f;
                    FirstSpeedRange.y = 0.001f;
                    FirstSpeedRange.z = 0.001f;
                    LimitLeft = 5.7f;
                    LimitRight = -5.7f;
                    LimitTop = 3.7f;
                    LimitBottom = 3.0f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    changeTime = 0.05f;
                    WaitingCount = 5;
                    AddRandomWaitingCount = 5;
                    FirstSpeedRange.x = 0.015f;
                    FirstSpeedRange.y = 0.002f;
                    FirstSpeedRange.z = 0.003f;
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 8.5f;
                    LimitBottom = 7f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // 真ん中より↓に潜って魚
        else if (objFish.name.Contains("MiddleCenterFish_"))
        {
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount=10;
            MoveTime = 150;
            AddRandomMoveTime=40;
            KeepDirectionPower = 8;

            // スケール切り替え
            changeTime = 0.1f;
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    FirstSpeedRange.x = 0.02f;
                    FirstSpeedRange.y = 0.0015f;
                    FirstSpeedRange.z = 0.003f;

                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.5f;
                    LimitBottom = 2.3f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":

                    WaitingCount = 10;
                    AddRandomWaitingCount = 10;
                    MoveTime = 50;
                    AddRandomMoveTime = 50;
                    KeepDirectionPower = 20;
                    FirstSpeedRange.x = 0.05f;
                    FirstSpeedRange.y = 0.02f;
                    FirstSpeedRange.z = 0.02f;
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 6.8f;
                    LimitBottom = 4.8f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
                // An unknown scene keeps the box and speeds the fields already hold.
                default:
                    break;
            }
            
        }
        // ゆっくり降下
        else if (objFish.name.Contains("SlowlyLowerFish_"))
        {
            isGroundMove = false;
            WaitingCount = 5;
            AddRandomWaitingCount = 10;

            MoveTime = 60;
            AddRandomMoveTime = 60;
            KeepDirectionPower = 10;

            isZRotateFixed = true;
            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    changeTime = 0.05f;
                    FirstSpeedRange.x = 0.007f;
                    FirstSpeedRange.y = 0.0015f;
                    FirstSpeedRange.z = 0.001f;
                    LimitLeft = 5.7f;
                    LimitRight = -5.7f;
                    LimitTop = 2.5f;
                    LimitBottom = 1.9f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    changeTime = 0.07f;
                    FirstSpeedRange.x = 0.03f;
                    FirstSpeedRange.y = 0.0015f;
                    FirstSpeedRange.z = 0.002f;
                    LimitLeft = 6.5f;
                    LimitRight = -6.5f;
                    LimitTop = 4.5f;
                    LimitBottom = 2.8f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // 小上昇
        else if (objFish.name.Contains("SmallUpperFish_"))
        {
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 50;
            AddRandomMoveTime =40;
            KeepDirectionPower = 2;

            isZRotateFixed = false;

            this.FirstSpeedRange.x = 0.045f;
            this.FirstSpeedRange.y = 0.02f;
            this.FirstSpeedRange.z = 0.02f;
            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.8f;
                    LimitBottom = 2.5f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 8.0f;
                    LimitBottom = 4.0f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // 中小降下
        else if (objFish.name.Contains("MiddleLowerFish_"))
        {
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 40;
            AddRandomMoveTime = 100;
            KeepDirectionPower = 4;

            isZRotateFixed = false;

            FirstSpeedRange.x = 0.025f;
            FirstSpeedRange.y = 0.01f;
            FirstSpeedRange.z = 0.01f;

            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.0f;
                    LimitBottom = 1.8f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    FirstSpeedRange.x = 0.05f;
                    FirstSpeedRange.y = 0.025f;
                    FirstSpeedRange.z = 0.02f;

                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 5.5f;
                    LimitBottom = 2.0f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // 群れ中よりばらばらきょうに動く魚
        else
        {
            // Fallback profile for names matching no earlier test.
            isGroundMove = false;

            WaitingCount = 5;
            AddRandomWaitingCount = 10;
            MoveTime = 150;
            AddRandomMoveTime = 40;
            KeepDirectionPower = 4;

            isZRotateFixed = false;

            this.FirstSpeedRange.x = 0.025f;
            this.FirstSpeedRange.y = 0.01f;
            this.FirstSpeedRange.z = 0.02f;
            changeTime = 0.1f;

            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    LimitLeft = 5.9f;
                    LimitRight = -5.9f;
                    LimitTop = 3.6f;
                    LimitBottom = 1.8f;
                    LimitFront = -6.5f;
                    LimitBack = -9.2f;
                    break;

                // グランドハーバー
                case "area_reference2":
                    LimitLeft = 6.7f;
                    LimitRight = -6.7f;
                    LimitTop = 5.5f;
                    LimitBottom = 2.0f;
                    LimitFront = -12f;
                    LimitBack = -15.5f;
                    break;
            }
        }
        // RandomPosition replaces every component, so the creature starts at a random point inside
        // its box rather than where it was placed.
        position = this.transform.localPosition;
        RandomPosition();

        // Only a seed; FixedUpdate rebuilds rotation every step.
        rotation = this.transform.localEulerAngles;
        RandomRotation();

        // First burst; prevMove takes the still-zero move, so the first wait has no drift.
        addForce();
    }

    /// <summary>
    /// Float Random.Range includes both ends, so equal limits, as on crabs and shells, return that
    /// exact value.
    /// </summary>
    private void RandomPosition(){

        position.x = Random.Range(LimitRight, LimitLeft);
        position.y = Random.Range(LimitBottom, LimitTop);
        position.z = Random.Range(LimitBack, LimitFront);
    }

    /// <summary>
    /// Integer Random.Range(0, 2) returns 0 or 1, giving even odds. The 180 degree turn about up
    /// goes with heading toward negative x; the other branch leaves the transform as is, and
    /// FixedUpdate later eases toward the heading from move.x.
    /// </summary>
    private void RandomRotation(){

        if (Random.Range(0, 2) < 1)
        {
            isRightDirection = true;
            this.transform.Rotate(Vector3.up, 180.0f);
        }
        else
        {
            isRightDirection = false;
            this.transform.Rotate(Vector3.up, 0);
        }
    }

    /// <summary>
    /// Clamps burst length to 10 to 1000 steps, its random extra to 0 to 1000 and each speed
    /// ceiling to 0 to 1000. It runs at every addForce, so values changed while playing are clamped
    /// too; waiting counts are left as they are.
    /// </summary>
    private void LimitRangeValue(){
        if (MoveTime < 10)
        {
            MoveTime = 10;
        }
        else if(MoveTime > 1000)
        {
            MoveTime = 1000;
        }

        if (AddRandomMoveTime < 0)
        {
            AddRandomMoveTime = 0;
        }
        else if (AddRandomMoveTime > 1000)
        {
            AddRandomMoveTime = 1000;
        }

        if (FirstSpeedRange.x < 0)
        {
            FirstSpeedRange.x = 0;
        }
        else if (FirstSpeedRange.x > 1000)
        {
            FirstSpeedRange.x = 1000;
        }
        if (FirstSpeedRange.y < 0)
        {
            FirstSpeedRange.y = 0;
        }
        else if (FirstSpeedRange.y > 1000)
        {
            FirstSpeedRange.y = 1000;
        }
        if (FirstSpeedRange.z < 0)
        {
            FirstSpeedRange.z = 0;
        }
        else if (FirstSpeedRange.z > 1000)
        {
            FirstSpeedRange.z = 1000;
        }
    }

	/// <summary>
	/// Starts a new cycle: keeps the ending velocity for coasting, draws new wait and burst
	/// lengths, then a new velocity and tilt. Called from Start, when a burst runs out, and when a
	/// jellyfish hits the floor.
	/// </summary>
	private void addForce(){

		// Taken before move is replaced, so the wait coasts on the old burst's decayed speed.
		prevMove = move;

        LimitRangeValue();

        count = Random.Range(MoveTime, MoveTime + AddRandomMoveTime);
        nowWaitingCount = Random.Range(WaitingCount, WaitingCount + AddRandomWaitingCount);
        // Free swimmers always get at least 0.01 per step of horizontal speed; ground movers can
        // get close to 0.
        firstSpeed.x = Random.Range(0, FirstSpeedRange.x) + (!isGroundMove ? 0.01f : 0f);

        if (Random.Range(0, KeepDirectionPower) < 1){
            isRightDirection = !isRightDirection;
        }
        if (isRightDirection){
            firstSpeed.x = -firstSpeed.x;
        }

        if (!isJellyFish)
        {
            rangeMin = -FirstSpeedRange.y;
            rangeMax = FirstSpeedRange.y;

            // Outside its own band a free swimmer may only move back toward it: below LimitBottom
            // the draw is 0 to y, above LimitTop it is -y to 0.
            if (!isGroundMove)
            {
                if (position.y < LimitBottom)
                {
                    rangeMin = 0;
                }
                else if (position.y > LimitTop)
                {
                    rangeMax = 0;
                }
            }
            firstSpeed.y = Random.Range(rangeMin, rangeMax);
        }
        else
        {
            // Jellyfish always pulse upward; with a range of 0.01 that is 0.014 to 0.024 per step.
            firstSpeed.y = Random.Range(0, FirstSpeedRange.y) + jellyjump;
        }
        firstSpeed.z = Random.Range(-FirstSpeedRange.z, FirstSpeedRange.z);
        move = firstSpeed;

        if (!isJellyFish)
        {
            // For example move.y 0.005 with range 0.01 gives 0.5, a 15 degree tilt when z rotation
            // is not fixed; a zero range gives no tilt.
            rotatePer = FirstSpeedRange.y != 0 ? move.y / FirstSpeedRange.y : 0;
        }else {
            // move equals firstSpeed here and firstSpeed.y is at least jellyjump, so every
            // jellyfish pulse starts at full tilt 1.
            rotatePer = move.y / firstSpeed.y;
        }
	}

    private void FixedUpdate(){
        if (nowWaitingCount <= 0)
        {
            if (count > 0)
            {
                count--;
                // Outside LimitBottom to LimitTop a burst uses two steps per tick, so it ends
                // sooner and addForce can steer the creature back.
                if (position.y > LimitTop || position.y < LimitBottom)
                {
                    count--;
                }
                position = position + move;
                // Free swimmers slow by 1% per step: after 50 steps about 0.61 of the starting
                // speed remains, after 100 about 0.37.
                move = !isGroundMove ? move *= 0.99f : move;

            }
            else
            {
                // This tick adds no motion; the new wait starts on the next tick.
                addForce();
            }
        }
        else
        {
            nowWaitingCount--;
            // Jellyfish hold position while waiting, though prevMove still shrinks.
            if (!isJellyFish)
            {
                position = position + prevMove;
            }
            prevMove *= 0.95f;
        }
        if (isJellyFish)
        {
            // Gravity acts in both phases, so a waiting jellyfish loses rising speed before its
            // burst moves it; 10 waiting steps cost 0.0005.
            move.y -= jellyGravity;
            if (isJellyRotateControll)
            {
                // Tilt tracks the current rising speed against the ceiling, and is 0 once sinking.
                rotatePer = move.y > 0 ? move.y / FirstSpeedRange.y : 0;
            }
        }

        // Jellyfish stop at side walls but keep their x velocity, staying pressed there until a
        // new pulse draws a new direction.
        if (position.x > LimitLeft)
        {
            position.x = LimitLeft;
            if (!isJellyFish)
            {
                // Both the live and the coasting velocity reverse, and isRightDirection records
                // the new heading so the next flip roll starts from it.
                move.x = -move.x;
                prevMove.x = -prevMove.x;
                isRightDirection = true;
            }
        }
        else if (position.x < LimitRight)
        {
            position.x = LimitRight;
            if (!isJellyFish)
            {
                move.x = -move.x;
                prevMove.x = -prevMove.x;
                isRightDirection = false;
            }
        }

        // Ground movers use their own floor band; others bounce at the fixed tank height, wider than their
        // type limits, which only steer new velocities.
        if (objFish.name.Contains("Pleco_") || isGroundMove)
        {
            ReverseCheckY(LimitTop, LimitBottom);
        }else{
            // スケール切り替え
            switch (thisSceneName)
            {
                // 生きた水族館
                case "area_reference":
                    ReverseCheckY(AquariumTop, AquariumBottom);
                    break;

                // グランドハーバー
                case "area_reference2":
                    ReverseCheckY(GrandAquariumTop, GrandAquariumBottom);
                    break;
                    // An unknown scene name uses the aquarium heights.
                    default:
                    ReverseCheckY(AquariumTop, AquariumBottom);
                    break;
            }
         }
        // Front and back reverse velocity for every kind, jellyfish included.
        if (position.z > LimitFront)
        {
            position.z = LimitFront;

            move.z = -move.z;
            prevMove.z = -prevMove.z;
        }
        else if (position.z < LimitBack)
        {
            position.z = LimitBack;

            move.z = -move.z;
            prevMove.z = -prevMove.z;
        }

        rotation.x = 0;
        if (!isJellyFish)
        {
            // Facing follows the sign of move.x; jellyfish use the opposite mapping.
            rotation.y = move.x > 0 ? 0 : 180;
        }
        else
        {
            rotation.y = move.x > 0 ? 180 : 0;
        }
        rotation.z = !isZRotateFixed ? 30 * rotatePer : 5 * rotatePer;

        if (nowWaitingCount > 0)
        {
            rotation.z = !isGroundMove ? rotation.z : 0f;
        }
 
        this.transform.localPosition = position;

        if (!isGroundMove)
        {
            // Each step closes changeTime of the remaining turn; with 0.1 about 65% of a turn is
            // done after 10 steps.
            this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, Quaternion.Euler(rotation), changeTime);
        }
        else 
            if (nowWaitingCount <= 0)
            {
                // Ground movers turn only while moving.
                this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, Quaternion.Euler(rotation), changeTime);
            }
    }
    /// <summary>
    /// Clamps y to the band the caller picked and reacts to the hit, so the same check serves both
    /// ground movers and tank walls.
    /// </summary>
    private void ReverseCheckY(float top,float bottom)
    {
        if (position.y > top)
        {
            position.y = top;
            
            if (!isJellyFish)
            {
                move.y = -move.y;
                prevMove.y = -prevMove.y;
                rotatePer = FirstSpeedRange.y != 0 ? move.y / FirstSpeedRange.y : 0;
            }
            else
            {
                // A jellyfish at the top keeps a third of its rising speed instead of reversing,
                // and gravity then turns it downward.
                move.y = move.y / 3;
                rotatePer = FirstSpeedRange.y != 0 ? move.y / FirstSpeedRange.y : 0;
            }
           
        }
        else if (position.y < bottom)
        {
            position.y = bottom;
            // Both kinds reverse at the floor; a jellyfish also starts a fresh pulse, so addForce
            // replaces the reversed move with a new upward velocity and resets the wait and burst
            // counts.
            move.y = -move.y;
            prevMove.y = -prevMove.y;
            if (!isJellyFish)
            {
                rotatePer = FirstSpeedRange.y != 0 ? move.y / FirstSpeedRange.y : 0;
            }else{
                addForce();
            } 
        
        }
    }
}
