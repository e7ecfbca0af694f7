using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Drives charge-and-release jumping, landing detection and the stones sinking under the player;
/// movement runs toward negative x.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public readonly float defaultPlayerYPosition = -3.771f;                             // 캐릭터 기본 Y 위치 값
    public float distance = 0.17f;                                                     // 레이캐스트 기존 길이

    public ScoreController score;                                                       // 스코어 컨트롤러 스크립트
    public GameController gameController;                                               // 게임 컨트롤러 스크립트                      

    public GameObject[] waterEffectList;                                                // 워터 이펙트 오브젝트 리스트
    public Slider slider;                                                               // 쵸키 점프 슬라이더

    public LayerMask mask;                                                              // 레이캐스트 적용 마스크
    public Vector2 ray1Offset = new Vector2(-0.05f, 0f);                                // 레이 1 오프셋

    /// <summary>
    /// Charge stops adding once thrust passes this cap, so thrust peaks at 200 + 26*8 = 408, one
    /// step over 400.
    /// </summary>
    private const ushort power = 400;                                                   // 최대 증가량
    private const byte  increase = 8;                                                   // 증가량
    /// <summary>
    /// Jump force base; 200 is the uncharged value that ResetValue restores, so a tap still gives a
    /// jump of (-200, 200).
    /// </summary>
    private ushort thrust = 200;                                                        // 추진값
    /// <summary>
    /// Only grows while charging the second jump, at 16 per step, adding extra upward force to that
    /// jump alone.
    /// </summary>
    private ushort bonus;                                                               // 2단 점프 보너스
    
    private float playerCenterPosition;                                                 // 게임 시점에서 캐릭터 중앙 좌표

    /// <summary>
    /// Scales player x into slider local x; at x = 2.5 the slider sits at 177.5.
    /// </summary>
    private const byte sliderPosition = 71;                                             // 슬라이더 초기 위치
    private const float minHeight = -3.85f;                                             // 최소 높이 보정값
    /// <summary>
    /// Two jumps per landing; reset to 2 on each counted landing and on revive.
    /// </summary>
    private byte numberOfJumps;                                                         // 점프 카운트
    private bool ready = true;                                                          // 쵸키 점프 준비 상태

    private AudioSource[] audios;                                                       // 캐릭터 사운드 배열                         
    private List<Transform> stonesPosition = new List<Transform>();                     // 땅속으로 내려가는 돌 리스트
    private bool landing;                                                               // 오브젝트 착지 검사                            
    private float currentPosition;                                                      // 착지 지점 위치

    public bool gameOver { get; private set;}

    /// <summary>
    /// playerCenterPosition 및 기타 게임 오브젝트 작동여부 제어 함수
    /// </summary>
    private void Awake()
    {
        // Threshold x; once the player is left of it, movement is allowed and the slider stays at
        // local x 0.
        playerCenterPosition = 1.8f;
        gameOver = false;
        slider.gameObject.SetActive(false);

        audios          = GetComponents<AudioSource>();
        // Kept false until the player first crosses left of playerCenterPosition (see MoveAccept).
        gameController.MoveAccept = false;
        numberOfJumps = 2;
        currentPosition = transform.position.x;
    }

    /// <summary>
    /// 캐릭터 모습 선택 및 물 망토 선택 함수
    /// </summary>
    private void Start()
    {
        gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.SetSkin(gameController.SelectChara);
        SelectEffect();
    }

    /// <summary>
    /// 캐릭터 컨트롤 함수
    /// </summary>
    private void Update()
    {
        Debug.DrawRay((Vector2) transform.position + ray1Offset, Vector2.left * distance, Color.red);

        // A touch over a UI element cancels any charge, so pressing buttons never builds or fires
        // a jump.
        if(Input.touchCount > 0)
        {
            if(!IsPointerOverUIObject(Input.GetTouch(0).position))
            {
                PlayerControl();
            }
            else
            {
                ResetValue();
            }
        }
        // Runs every frame whether or not there is a touch, so sinking stones keep moving after
        // release.
        MoveAccept();
        StoneResetPosition();
    }

    /// <summary>
    /// 캐릭터가 움직일 조건 함수
    /// </summary>
    private void MoveAccept()
    {
        // One-way switch: this never sets MoveAccept back to false.
        if(transform.position.x < playerCenterPosition && !gameController.MoveAccept)
        {
            gameController.MoveAccept = true;
        }
    }

    /// <summary>
    /// 착지 함수
    /// </summary>
    /// <param name="collision">착지 오브젝트</param>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The ray starts just left of the player and points left, so it only finds a surface
        // directly ahead in the movement direction.
        RaycastHit2D ray = Physics2D.Raycast((Vector2) transform.position + ray1Offset, Vector2.left, distance, mask);
        // Velocity is cleared on every contact, so horizontal momentum never carries through a
        // collision.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // Counts only contacts with "Object" tagged stones after the player has moved left of the
        // last landing point; bumping back or staying put does not re-score.
        if((collision.gameObject.CompareTag("Object") && transform.position.x - currentPosition < 0))
        {
            if (ray.collider != null)
            {
                CharacterCollisionProcessor(collision);
            }
            else
            {
                // With no surface under the ray the player is snapped down to this y instead of
                // being treated as landed.
                transform.position = new Vector2(transform.position.x, -4.286251f);
            }
        }
    }

    /// <summary>
    /// 캐릭터 충돌 처리 함수
    /// </summary>
    /// <param name="collision">충돌 오브젝트</param>
    private void CharacterCollisionProcessor(Collision2D collision)
    {
        // Stored before anything else so the next contact must be further left to count as a new
        // landing.
        currentPosition = transform.position.x;
        ready = true;                                       // 캐릭터 준비 상황
        numberOfJumps = 2;                                  // 카운트 초기화
        // Read before ResetValue hides the slider.
        bool charging = slider.gameObject.activeSelf;

        ResetValue();
        score.ScoreUpdate();
        GoDownStone(collision);
        
        // If the finger is still charging at touchdown, keep the charge animation rather than
        // standing.
        if(!charging)
        {
            GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "stand", true);
        }
        else
        {
            CharacterGaugeChargerMotionAdd();
        }

        GetComponentsInChildren<Animator>()[0].SetTrigger("isLand");
        audios[1].Play();
    }
    
    /// <summary>
    /// 돌 내려가는 처리 함수
    /// </summary>
    /// <param name="target">내려갈 돌</param>
    private void GoDownStone(Collision2D target)
    {
        // Pushes the stone below its resting height; StoneResetPosition then lerps it back up.
        target.transform.position = new Vector2(target.transform.position.x, -4.4f);
        stonesPosition.Add(target.transform);
    }

    /// <summary>
    /// 캐릭터가 제거될 때 작동 함수
    /// </summary>
    public void DisablePlayer()
    {
        // Set before disabling so other scripts can read the dead state; disabling stops Update
        // and so all input.
        gameOver = true;
        audios[2].Play();
        GetComponentsInChildren<Animator>()[2].SetTrigger("dead");
        // Disabling this component stops Update and with it all jump input.
        enabled = false;
    }

    /// <summary>
    /// 캐릭터가 다시 나타날 때 작동 함수
    /// </summary>
    public void EanblePlayer()
    {
        gameOver = false;
        enabled = true;
        GetComponentsInChildren<Animator>()[2].SetTrigger("reLive");
        GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "stand", true);
        GetComponents<AudioSource>()[3].Play();

        numberOfJumps = 2;
        ResetValue();
    }

    /// <summary>
    /// UI 요소 터치 여부 확인 함수
    /// </summary>
    /// <param name="touchPos">UI에 터치가 발생한 좌표</param>
    public bool IsPointerOverUIObject(Vector2 touchPos)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = touchPos;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        // Any hit at all, including non-interactive UI graphics, counts as over UI.
        return results.Count > 0;
    }

    /// <summary>
    /// 캐릭터를 컨트롤하는 함수
    /// </summary>
    private void PlayerControl()
    {
        // Input is ignored during story mode or once both jumps are used.
        if (numberOfJumps > 0 && !gameController.StoryMode)
        {
            if(Input.GetMouseButton(0))
            {
                // Starts the gauge animation only before the first jump and only if it is not
                // already playing, so it is not restarted every frame.
                if (GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName != "gauge" 
                    && GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName != "charge" 
                    && numberOfJumps == 2)
                {
                    CharacterGaugeChargerMotionAdd();
                }

                // ready gates the one-time slider placement and show for each charge.
                if (ready)
                {
                    if(transform.position.x <= playerCenterPosition)
                    {
                        slider.transform.localPosition = new Vector2(0, slider.transform.localPosition.y);
                    }
                    else
                    {
                        slider.transform.localPosition = new Vector2(sliderPosition * transform.position.x, slider.transform.localPosition.y);
                    }

                    slider.gameObject.SetActive(true);
                    ready = false;

                }
                // Charge grows by a fixed step per frame, so charge speed depends on frame rate.
                if (thrust <= power)
                {
                    slider.value += increase;
                    thrust += increase;

                    if (numberOfJumps == 1)
                    {
                        bonus += increase * 2;
                    }
                }
            }

            if(Input.GetMouseButtonUp(0))
            {
                // Force goes left and up equally, plus the second-jump bonus upward; with thrust 408
                // and no bonus that is (-408, 408).
                GetComponent<Rigidbody2D>().AddForce(new Vector2(-thrust, thrust + bonus));

                if (thrust > 300)
                {
                    GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "jump2", false);
                }
                else
                {
                    GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "jump1", false);
                }
                if (numberOfJumps == 1)
                {
                    GetComponentsInChildren<Animator>()[1].SetTrigger("two-stepJump");
                }
                audios[0].Play();

                ResetValue();
                // Decremented after the numberOfJumps == 1 checks above, so those checks see the
                // jump being made.
                numberOfJumps--;
            }
        }
    }

    /// <summary>
    /// 촤기점프 초기화 함수
    /// </summary>
    public void ResetValue()
    {
        thrust = 200;
        bonus = 0;
        slider.gameObject.SetActive(false);
        // Slider value and thrust start from the same 200 and step together.
        slider.value = 200;
        ready = true;
    }

    /// <summary>
    /// 돌이 제거될 때 제거된 돌 리스트 처리하는 함수
    /// </summary>
    private void StoneResetPosition()
    {
        // A destroyed stone is dropped from the list and ends the pass for this frame; later
        // entries move again from the next frame.
        for (byte i = 0; i < stonesPosition.Count; i++)
        {
            if(stonesPosition[i] == null)
            {
                stonesPosition.RemoveAt(i);
                return;
            }
            // Lerps toward -4.29 and drops the stone once above -4.3, so it stops a little short
            // of the target.
            stonesPosition[i].transform.position = new Vector2(stonesPosition[i].transform.position.x, Mathf.Lerp(stonesPosition[i].transform.position.y, -4.29f, Time.deltaTime));
            if (stonesPosition[i].transform.position.y > -4.3f)
            {
                // Removing inside the loop shifts the next entry into slot i, which this pass then
                // skips.
                stonesPosition.Remove(stonesPosition[i]);
            }
        }
    }

    /// <summary>
    /// 맵에 따라 이펙트 처리하는 함수
    /// </summary>
    private void SelectEffect()
    {
        // Only the first effect named for the current map is spawned; no match means no effect.
        foreach (var effect in waterEffectList)
        {
            if(effect.name == ("Water_Effect_" + gameController.SelectMap))
            {
                Instantiate(effect, transform);
                return;
            }
        }
    }

    private void CharacterGaugeChargerMotionAdd()
    {
        GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.SetAnimation(0, "gauge", false);
        GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.AddAnimation(0, "charge", true, 0);
    }
}
