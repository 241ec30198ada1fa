using UnityEngine;
using System.Collections;


public partial class BattleSceneController : SceneController {
		// 그룹화
	// -------------------
	// 상수
	private const float AimPointSwipeAreaRate = 0.65f;		// 조준점 표시 슬롯 범위
	private const int MaxTouchInputCount = 20;				// 최대 터치 입력 숫자
	private const int TrapRowCount = 6;
	private const int TrapColumnCount = 4;
	private const float PanelMoveTime = 1.0f;
	private const float WeaponMenuMoveTime = 0.4f;			// WeaponMenu 이동 기간
	private const int CoolTimeGaugeStep = 8;					// 공중 지원 쿨타임 게이지 스텝
	private const int ShootingRangeLineCount = 6;				// 사격장 사격 대상 라인 수
	private const float ComboWaitTime = 1.5f;				// 콤보를 연결하기 위해 다음 샷을 기다리는 시간

	// UNITY_EDITOR
	public GameObject FailedText;
	public GameObject SuccessText;
	public UIButton giftButton;
	public GameObject giftPanel;
	public GUIText damageText;

	// 게임 상태
	public BattleSceneController.States state;

	// 카메라와 화면
	public Camera mainCamera;					// 배틀 씬 메인 카메라
	public Camera gunCamera;					// 무기 발사 연출용 별도의 카메라. 조준경에 사용함
	public Transform gunCameraTransform;		// gunCamera의 Transform을 저장
	public Camera uiCamera;						// UI 카메라
	public Transform heroHeadTransform;			// 영웅의 머리 위치
	public HeroController heroController;		// 영웅 컨트롤러
	public GameObject arenaObstacles;			// 아레나 장애물 그룹 게임 오브젝트
	protected GameObject stageBackground;		// 스테이지 배경화면
	public GameObject sniperGunScopePanel;		// 저격 소총의 조준경 패널 원본

	// 각각의 지점 찍어두기
	public GameObject[] defenseLines;						// 방어선 배열
	public Transform[] heroBattlePointTransforms;			// 영웅이 배틀중 위치할 수 있는 지점들
	public Transform heroTrapShootingPointTransform;		// 사격 설치시 영웅의 위치 지점
	public Transform heroShootingRangePointTransform;		// 사격장 일 때 영웅의 위치 지점
	public Transform frontLinePointTransform;				// 전방 경계선
	public Transform unitSpawnForwardPointTransform;		// 전방 유닛 출현 지점
	public Transform unitSpawnBackwardPointTransform;		// 후방 유닛 출현 지점
	public Transform airCarrierSpawnPointTransform;			// 공중 전차 출현 지점
	public Transform spiderSideSpawnTopPointTransform;		// 거미 측면 출현 지점(위)
	public Transform spiderSideSpawnBottomPointTransform;	//  거미 측면 출현 지점 (아래)
	public Transform nukeSpawnPointTransform;				// 핵 폭탄 출현 지점
	public Transform starShellSpawnPointTransform;			// 섬광탄 출현 지점
	public Transform miniMapLeftTopPointTransform;			// 미니맵 좌상단 지점
	public Transform miniMapRightBottomPointTransform;		// 미니맵 우하단 지점
	public Transform barrelAreaLeftBackwardPointTransoform;	// 드럼통이 있을 수 있는 구역 (후방 좌측)
	public Transform barrelAreaRightForwardPointTransoform;	// 드럼통이 있을 수 있는 구역 (전방 우측)
	public Transform defaultLookAtPointTransform;			// 기본적으로 바라보는 지점

	public GameObject baseHpFrame;						// 남은 체력 테두리 표시
	public Transform baseHpBarTransform;				// 남은 체력 바 트랜스폼. 차량 선택창 위치 조정에 사용
	public Transform maxBaseHpPointTransform;			// 최대 체력일 때 바 표시 지점
	public Transform minBaseHpPointTransform;			// 최소 체력(0)일 때 바 표시 지점

	// 사격장 스테이지 때 사용함
	public FlyingTargetShooterController[] leftFlyingTargetShooters;		// 사격장 스테이지에서 좌측 비행 목표물 발사기 배열
	public FlyingTargetShooterController[] rightFlyingTargetShooters;		// 사격장 스테이지에서 우측 비행 목표물 발사기 배열
	public GameObject gunShootingRange;								// 사격장 관련 객체
	public Transform[] targetBoardLine00AppearPoints;						// 목표물 라인00에서 대상이 등장하는 지점
	public Transform[] targetBoardLine01AppearPoints;						// 목표물 라인01에서 대상이 등장하는 지점
	public Transform[] targetBoardLine02AppearPoints;						// 목표물 라인02에서 대상이 등장하는 지점
	public Transform[] targetBoardLine03AppearPoints;						// 목표물 라인03에서 대상이 등장하는 지점
	public Transform[] targetBoardLine04AppearPoints;						// 목표물 라인04에서 대상이 등장하는 지점
	public Transform[] targetBoardLine05AppearPoints;						// 목표물 라인05에서 대상이 등장하는 지점

	// Resource에 있는 프리팹 배열
	// 외부 참조 그룹
	public GameObject[] supportExecuterPrefabs;
	public GameObject starShellExecuterPrefab;

	// Resource에 있는 외부 참조 불러오기 그룹
	protected Object warriorPrefab;
	protected Object bugPrefab;
	protected Object batPrefab;
	protected Object wizardPrefab;
	protected Object spiderPrefab;
	protected Object wallSpiderPrefab;
	protected Object airCarrierPrefab;
	protected Object bombermanPrefab;
	protected Object molePrefab;
	protected Object tronPrefab;
	protected Object ghoulPrefab;
	protected Object scorpionPrefab;
	public GameObject mineFieldPrefab;
	public GameObject minePrefab;
	public GameObject barrelPrefab;
	public GameObject tntPrefab;
	public GameObject grenadeWarheadPrefab;
	public GameObject rocketLauncherWarheadPrefab;
	public GameObject bombingWarheadPrefab;
	public GameObject nukeWarheadPrefab;
	public GameObject fireballWarheadPrefab;
	public GameObject stoneWarheadPrefab;
	public GameObject normalTargetBoardPrefab;
	public GameObject bonusTargetBoardPrefab;
	public GameObject dangerTargetBoardPrefab;
	public GameObject flyingTargetPrefab;
	public GameObject coinItemPrefab;
	public GameObject starShellWarheadPrefab;
	public GameObject scorpionWarheadPrefab;
	public GameObject bombermanWarheadPrefab;
	public GameObject fleshHand00Prefab;
	public GameObject fleshHand01Prefab;
	public GameObject fleshLeg00Prefab;
	public GameObject fleshLeg01Prefab;
	public GameObject explosionParticlePrefab;
	public GameObject groundExplosionParticlePrefab;
	public GameObject explosionSmallEffectPrefab;
	public GameObject grenadeExplosionEffectPrefab;
	public GameObject rocketExplosionEffectPrefab;
	public GameObject nukeExplosionPrefab;
	public GameObject bulletSparkEffectPrefab;
	public GameObject burstEffectPrefab;
	public GameObject grenadeLauncherShotSmokeEffectPrefab;
	public GameObject rocketLauncherShotEffectPrefab;
	public GameObject rocketLauncherShotSmokeEffectPrefab;
	public GameObject bloodSplatEffectPrefab;
	public GameObject bloodGroundEffectPrefab;
	public GameObject groundExplosionSmallEffectPrefab;
	public GameObject rocketGroundExplosionEffectPrefab;
	public GameObject tntGroundExplosionEffectPrefab;
	public GameObject barrelExplosionEffectPrefab;
	public GameObject groundBulletSpatterEffectPrefab;
	public GameObject wizardDieFlameEffectPrefab;
	public GameObject flashBangEffectPrefab;
	public GameObject targetBoardSpatterParticlePrefab;
	public GameObject wallSpatterParticlePrefab;
	public GameObject rocketBoosterEffectPrefab;
	public GameObject spiderBornParticlePrefab;
	public GameObject wizardDieParticleEffectPrefab;
	public GameObject dustOneShotParticleEffectPrefab;
	public GameObject trapInstallButtonPrefab;
	public GameObject[] trapMarkPrefabs;
	public GameObject clayResultMarkPrefab;
	public GameObject newTextTagPrefab;

	public GameObject BuyBombPanel;
	public GameObject BuyNukePanel;

	public GameObject miniMapUnitIconPrefab;
	public GUIText unitCountText;

	// 스테이지 정보, 설정 정보
	public SpriteText chapterNameLabel;						// 현재 챕터명
	public SpriteText stageNameLabel;						// 현재 스테이지명
	public SpriteText bonusStageText;						// 보너스 스테이지 문구
	public SpriteText remainAmmoCountLabel;					// 남은 탄약 갯수
	public SpriteText totalAmmoCountLabel;					// 전체 탄약 갯수
	public SpriteText maxBaseHpLabel;						// 최대 체력 라벨
	public SpriteText remainBaseHpLabel;					// 남은 체력 라벨
	public SpriteText currentRecordLabel;					// 현재 기록 정보
	public SpriteText bestRecordLabel;						// 최고 기록 정보
	public UIButton survivalRetryButton;					// 다시 도전하기 버튼
	public UIButton continueButton;							// 작전 성공 후 이어서 진행 버튼
	public UIButton reloadButton;							// 재장전 버튼
	public UIButton[] supportButtons;						// 폭격 지원 버튼 배열
	public UIButton tntButton;									// TNT 버튼
	public UIButton[] changeWeaponButtons;				// 무기 교체 버튼 배열
	public UIButton starShellButton;							// 섬광탄 사용 버튼
	public PackedSprite starShellCoolTimeGauge;				// 섬광탄 쿨타임 게이지 표시
	public PackedSprite[] supportCoolTimeGauges;			// 폭격 지원의 쿨타임 게이지 배열

	// 스코어 패널
	public SpriteText[] scoreTexts;							// 스코어 텍스트 배열. 화면에 표시하는 내역들
	public SpriteText[] scoreLabels;						// 스코어 라벨 배열. 작전 내용 정보들
	// 게임 오버 패널
	public SpriteText gameOverRewardText;					// 실패시 획득한 코인 갯수 표시
	public SpriteText gameOverRewardMoneyLabel;				// 코인 라벨
	// 작전 성공 상세 정보 패널
	public SpriteText successInfoLabel;						// 작전 성공에서 더블 쇼크 호환성 정보 표시
	public PackedSprite bonusMine;							// 획득한 소형 지뢰 갯수 표시
	public PackedSprite bonusTnt;								// 획득한 TNT의 갯수 표시
	public SpriteText bonusInfoLabel;						// 획득 보상 정보

	public SpriteText[] supportCountLabels;					// 보유한 폭격 지원 갯수 표시 
	public SpriteText[] remainTrapCountLabels;				// 설치한 트랩 갯수 표시	
	public SpriteText[] totalTrapCountLabels;				// 전체 트랩 갯수 표시

	public GameObject trapPanel;								// 소모품 (트랩, 지원) 정보 패널
	public GameObject enemyInfoPanel;						// 적군 정보 패널
	public PackedSprite enemyInfoPicture;					// 적군 정보 패널의 유닛 그림
	public GameObject enemySelectedBox;						// 선택된 적군 표시 배경이미지
	public UIStateToggleBtn[] enemyButtons;					// 존재하는 적군 보기 버튼
	public SpriteText enemyHpLabel;						// 적군의 체력 라벨
	public SpriteText enemyAttackLabel;						// 적군의 공격력 라벨
	public SpriteText enemySpeedLabel;						// 적군의 속도 라벨
	public SpriteText enemyCommentLabel;					// 적군에 대한 기타 정보

	// 게임 실행중 패널, 배경화면 패널
	public GameObject playPanelTop;						// 게임 실행중 상단 패널
	public GameObject playPanelBottom;						// 게임 실행중 하단 패널
	public GameObject playPanelRight;						// 게임 실행중 우측 패널
	public GameObject gogglePanel;							// 고글 패널
	public PackedSprite leftGoggleFrame;						// 좌측 고글 테두리
	public PackedSprite rightGoggleFrame;						// 우측 고글 테두리

	// 경고창
	public GameObject alertPanel;								// 경고창 패널
	public SpriteText alertText;							// 경고창 문구
	public SpriteText alertOkText;							// 경고창 ok 버튼 글씨

	public GameObject pausePanel;							// 정지 패널
	public GameObject bonusPanel;							// 보너스 획득 패널
	public GameObject scorePanel;							// 전투 결과 패널
	public GameObject gameOverPanel;							// 게임 오버 패널 (실패)
	public GameObject revivePanel;							// 부활 선택 패널

	// 설정 메뉴 버튼
	public UIStateToggleBtn bgmButton;						// BGM 버튼
	public UIStateToggleBtn fxButton;						// FX 버튼
	public UIStateToggleBtn vibrateButton;					// 진동 버튼
	public UIStateToggleBtn controlButton;					// 조작 버튼
	public UIButton achievementsButton;						// 업적 보기 버튼
	public UIButton leaderboardButton;						// 리더보드 보기 버튼

	// 현재 무기 정보
	public PackedSprite weaponIcon;							// 무기 아이콘
	public SpriteText weaponNameLabel;						// 무기 이름 라벨

	public UIButton panelFilter;								// 패널 이벤트 필터. Ipad 지원 비율이 아닐 때 좌우에 있는 공중 지원 버튼을 막기 위해서 사용
	public GameObject leftTrapPanel;							// 좌측에 트랩 패널 표시시
	public GameObject leftTrapNewPanel;						// 좌측에 설치형 무기 패널 표시시
	public SpriteText warningLabel;							// 경고 라벨. 트랩 위에 마우스 커서를 올렸을 때 겹치지 않게 미리 위로 올려 둠
	public SpriteText survivingLabel;						// 트랩 선택 화면에서의 생존 기간 정보
	public SpriteText recommandLabel;						// 트랩 선택 화면에서의 추천 정보
	public GameObject rightTrapPanel;							// 우측에 트랩 패널 표시시
	public GameObject topTrapPanel;							// 상단에 트랩 패널 표시시
	public GameObject bottomTrapPanel;						// 하단에 트랩 패널 표시시
	public GameObject fieldGrid;								// 필드에 표시할 그리드
	public GameObject enemyFlowArrow;						// 적의 유입 방향 화살표
	public SpriteText noteCommentLabel;						// 트랩 배치 정보
	public UIButton[] trapButtons;							// 트랩 선택 버튼 배열
	public PackedSprite[] trapPictures;						// 트랩 그림 배열
	public PackedSprite trapSelectedBox;						// 트랩 선택시 표시되는 box. 닫고 다시 열었을 때 선택을 표시하기 위해 필요함.
	public SpriteText[] trapNameTexts;						// 트랩 이름 텍스트 배열
	public UIButton trapCompleteButton;						// 트랩 배치 완료 버튼
	public SpriteText selectedTrapNameLabel;				// 선택된 트랩의 이름
	public SpriteText trapCommentLabel;						// 선택된 트랩의 코멘트
	public SpriteText trapDamageLabel;						// 선택된 트랩의 대미지 정보 Label
	public SpriteText trapDamageText;						// 선택된 트랩의 정보.

	public GameObject loadingText;							// 로딩 문구
	public SpriteText readyText;								// 전투 시작 문구
	public SpriteText goText;								// 전투 시작 문구
	public SpriteText noAmmoText;							// 탄약 없을 때 문구
	public SpriteText reloadText;							// 재장전 중일 때 문구
	public SpriteText defenseLineBrokenText;				// 저지선 뚫림
	public SpriteText dropCoinText;							// 코인 주운 횟수 표시
	public SpriteText earnedCoinText;						// 얻은 코인 표시
	public GameObject criticalHitBackground;				// 치명타 배경. 대시 가독성을 위해 필요함.
	public SpriteText criticalHitText;						// 치명타 표시 문구
	public GameObject multiHitBackground;					// 콤보 대미지 배경. 대시 가독성을 위해 필요함.
	public GameObject[] comboBackgrounds;					// 콤보 보일 때 배경 게임오브젝트
	public GameObject[] comboTexts;							// 콤보 보일 때 사용하는 조사 텍스트
	public SpriteText[] comboCountLabels;					// 콤보 카운트 숫자
	public SpriteText landMineDetectedText;					// 지뢰 감지 중
	public SpriteText noTntText;								// TNT 없을 때
	public GameObject notAllowedIndoorsBackground;			// 실내 사용 불가 표시 배경 게임오브젝트
	public SpriteText notAllowedIndoorsText;				// 실내 사용 불가 표시

	// 정지, 결과 패널 버튼 문구
	public SpriteText pauseResumeText;						// 계속하기 문구
	public SpriteText pauseRestartText;						// 다시 시작 문구
	public SpriteText pauseExitText;						// 나가기 문구
	public SpriteText resultContinueText;					// 이어서 진행 문구
	public SpriteText resultTryAgainText;					// 다시 도전 문구
	public SpriteText resultSurvivalRetryText;				// 서바이벌 다시 도전 문구
	public SpriteText resultExitText;						// 결과 패널 나가기 문구

	// 메인 재질. ARM/x86 마다 쉐이더가 제대로 지원되지 않는 경우가 많아서 ifdef로 대체용 쉐이더로 변경하기 위해 외부에서 지정함
	public Material unitMaterial;							// 사람용
	public Material eliteUnitMaterial;						// (거미 전용, 웨이브 스파이더 적용)
	public Material[] battleStageBackgroundMaterials;		// 스테이지별 배틀 씬 배경화면

	// 핵폭탄
	public GameObject nukeFlash;							// 핵폭탄 폭발시 서서히 사라지게 하는 용도로 메인 카메라에 자식 객체 추가함

	// 목표물 사격 스테이지 튜토리얼
	public GameObject[] helpBattlePanels;			// 도움 배틀 메시지들

	public SpriteText helpPauseText;
	public SpriteText helpTriggerText;
	public SpriteText helpReloadAmmoText;
	public SpriteText helpChangeWeaponText;
	public SpriteText helpAirSupportText;
	public SpriteText helpAmmoCountText;
	public SpriteText helpBaseHpText;
	public SpriteText helpTntText;
	public SpriteText helpAimingText;
	public SpriteText helpPlayerBaseText;

	public PackedSprite[] tutorialArrows;			// 각종 튜토리얼 설명 화살표
	public SpriteText tutorialText;					// 튜토리얼 설명

	public GameObject lockFilterButton;				// 튜토리얼 미사용 버튼 입력 방지

	public GameObject helpBoobyTrapPanel;			// 부비트랩 도움패널

	public GameObject baseHitSignPanel;				// 기지 감염 표시 패널

	public AudioSource[] bgmAudioSources;			// 스테이지마다 그에 맞는 BGM 할당
	public UISlider swipeRateSensitivitySlider;		// 조준경 수평,수직 조정 민감도 슬라이더
	// 그룹화 끝
	// -------------------
	
	// 보호막 상태
	public bool shieldOn;
	
	// 자신의 게임 오브젝트
	protected GameObject thisGameObject;
	
	// 기지 체력 바 전체 길이
	protected float baseHpBarLength;
	
	// 업적과 리더보드 관련 인스턴스를 서버에 접하지 않고 불러오기위한 상태 정보 저장
	private bool facebookPageLinkClicked = false;
	
	// 터치 관련
	protected int aimMoveCount;
	/// <summary>
	/// Per-touch arrays are indexed by finger slot and sized to MaxTouchInputCount. Touches beyond
	/// 20 have no slot.
	/// </summary>
	protected int[] aimMoveCounts = new int[MaxTouchInputCount];					// 조준경 또는 쇼크건 한 번의 입력(MOVED로 시작해서 MOVED에서 멈추지 않은 상태에서 ENDED로 입력이 정지된 상태)
															// 이 갯수 만큼 앞뒤로 받아서 확인. 정지되는게 보여서, 실제 입력한 움직임에 대한 값 저장, 
															// 확인 가능하도록 작성하려고 했으나 입력 순서로 Moved, Moved, Stationary, Ended만 돌아와 무용지물이 됨.
															// 결국 Moved, Moved, Stationary, Stationary, Moved, Moved로 연결되는 것을 간신히 파악함.(1회 입력)
															// Moved, Moved, Stationary  이후에 정지시 Moved만 일어나고 기다리다가 손을 떼면 추가로 ENDED로 처리됨.
	protected Vector2[] lastTouchedPositions = new Vector2[MaxTouchInputCount];	// 각각의 터치마다 확인한 마지막 좌표
	protected BattleSceneController.TouchTypes[] touchedTypes = new BattleSceneController.TouchTypes[MaxTouchInputCount];		// 터치 따른 구분 분류, 방해 뚫기용
	
	// 트랩 종류에 따른 설치 정보
	protected bool[,] trapInstallMap = new bool[TrapRowCount, TrapColumnCount];				// 설치된 트랩
	protected Global.TrapTypes[,] trapInstallTypeMap = new Global.TrapTypes[TrapRowCount, TrapColumnCount];	// 설치된 트랩 종류 
	protected UIButton[,] trapInstallButtons = new UIButton[TrapRowCount, TrapColumnCount];					// 트랩 설치 버튼 저장
	protected System.Collections.Generic.List<PackedSprite> trapMineInstallSigns = new System.Collections.Generic.List<PackedSprite>();	// 지뢰의예상 설치 지점
	protected System.Collections.Generic.List<PackedSprite> trapTntInstallSigns = new System.Collections.Generic.List<PackedSprite>();	// TNT의 예상 설치 지점
	/// <summary>
	/// Index 0 holds traps actually placed, and index 1 holds reserved placements. They are counted
	/// separately.
	/// </summary>
	protected int[] trapInstalledCounts = new int[2];										// 설치한 트랩 갯수. [0]은 실제 설치된 갯수, [1]은 설치 예약
	
	// 미니맵 정보
	protected System.Collections.Generic.List<GameObject> miniMapUnitIconList = new System.Collections.Generic.List<GameObject>();		// 미니맵에 표시된 유닛 객체
	
	// 유닛 출현 정보
	protected bool[] appearedUnits = new bool[10];							// 이전 스테이지까지 출현한 유닛
	/// <summary>
	/// The size of 10 matches the unit type count used by the loops in Awake. A unit type cast to
	/// an int of 10 or more would fall outside the array.
	/// </summary>
	protected bool[] appearedUnitsInCurrentStage = new bool[10];			// 이번 스테이지에서 출현하는 유닛
	protected bool[] newUnitsInCurrentStage = new bool[10];					// 이번 스테이지에서 처음 출현하는 유닛
	
	// 스코어 패널을 표시하기 위해 집계 필요한 정보들
	protected int[,] killsCountsInCurrentStage = new int[10, Global.unitLevelCount];		// 유닛 종류별, 레벨별 처치 수
	protected bool isFirstDefenseLineBroken = false, isSecondDefenseLineBroken = false;									// 방어선을 넘었는지 확인용, 노미스 판정
	protected int lastKilledFrameCount = 0;																		// 마지막으로 유닛을 죽인 프레임 횟수. 세기 간편하게 매 프레임 일어나는 대미지를 제그한 킬 수를 센다
	protected int criticalHitCountInCurrentStage = 0;															// 이번 스테이지에서 치명타를 날린 횟수
	protected int maxComboCountInCurrentStage = 0;																// 이번 스테이지에서 가장 높은 콤보 카운트
	protected int totalKillsCountInCurrentStage = 0;															// 이번 스테이지에서 사냥한 전체 유닛 숫자
	protected int gainedCoinCountInCurrentStage = 0;															// 이번 스테이지에서 얻을 수 있는 코인 숫자
	protected int normalTargetHitCount = 0, bonusTargetHitCount = 0, dangerTargetHitCount = 0;					// 사격 목표물을 적중시킨 횟수
	
	// 부가적인 설정 정보
	protected float remainStarShellCoolTime = 0f;											// 섬광탄 쿨타임 정보
	protected float[] remainSupportCoolTimes = new float[2];							// 지원 공격 쿨타임 정보
	protected ArrayList stageWaveInfoList = new ArrayList();							// 스테이지 웨이브 정보
	protected float remainComboWaitTime = 0f;											// 콤보 시간 정보
	protected int comboCount = 0;														// 콤보 카운트
	protected int currentComboMsgIdx = 0;												// 현재 보일 조사
	protected float remainUnitSpawnTime = 0;											// 유닛이 소환되는데 필요한 시간
	
	// 드럼통 관련
	protected Vector3 lookAroundStartAngle = new Vector3(0, 20f, 0);						// 드럼통 조준 시작 각도

	// 웨이브 정보관련
	protected System.Collections.Generic.List<Global.WeaponDetails> equippedWeaponDetailList = new System.Collections.Generic.List<Global.WeaponDetails>();	// 웨이브별 무기 변경 정보 리스트
	
	protected int totalWaveCount = 0;														// 현재 스테이지에서 출현하는 총 웨이브 수
	protected int currentWaveIdx = 0;														// 현재 웨이브 인덱스
	
	protected int remainWaveUnitCount = 0;													// 이번 웨이브에서 남은 몬스터 숫자
	protected Global.UnitTypes unitTypeInCurrentWave;										// 현재 웨이브에서 등장하는 유닛
	protected int unitLevelInCurrentWave;													// 현재 웨이브에서 등장하는 유닛의 레벨
	protected float unitAppearIntervalInCurrentWave;										// 현재 웨이브에서 유닛 등장 간격
	
	protected int currentClayRoundIdx = 0;
	protected int currentClayNumberOfTimesInRound = 0;
	protected float remainClayShotTime = 0;

	protected int selectedIdxInEquippedWeaponList = 0;											// 선택된 무기 정보 인덱스 

	// 현재 플레이 타임 정보
	protected float currentPlayTime = 0f;
	 
	protected int lastScore = 0;
	
	// 설치형 트랩 정보
	protected Global.TrapTypes selectedTrapType;

	// 튜토리얼 기능
	protected bool dontShoot = false;					// 쏘지 못하게 조작
	// 튜토리얼 기능 끝
	
	// 영구 보존하는 저장 정보
	protected bool isChapterCleared;
	
	// 조준 정보, 조준경/쇼크건 모드에서 조준점 스와이프 영역
	protected float aimPointSwipeAreaX;
	
	// 부활 정보
	private bool looping = false;
	private bool reviving = false;
	
	// 조준경 줌 반응 정보
	private Vector2 prevMousePosition = new Vector2();
	
	//디버그용
	public GUIText DebugGUIText;
	
	// 웨이브에 필요한 정보들
	// 웨이브에서 등장하는 유닛의 머터리얼 변경을 적용시키기 위한 색상 정보
	protected Color32 toUnitColor = new Color32(0, 0, 0, 0);				
	protected Color32 toBackgroundColor = new Color32(0, 0, 0, 0);	
	
	// 핵폭탄 정보
	protected bool isMaterialColorChanged = false;						// 핵폭탄 맞을 때 묵시록 흉내내는 정보

	// 스와이프 감도 조정
	protected float swipeSpeedClassifyPixelDistanceApplyValue = Global.swipeSpeedClassifyPixelDistance * Global.ppiRate;	// 실제 철을 때 이동해야할 거리
	/// <summary>
	/// This is the reciprocal, used to turn pixel distances back into ppi-neutral units.
	/// </summary>
	protected float ppiRateApplyValue = 1.0f / Global.ppiRate;
		
	// 조작감 튜터리얼 기능
	protected bool[] isToucheds = new bool[MaxTouchInputCount];						// 터치 확인
	protected int[] touchedCounts = new int[MaxTouchInputCount];						// 입력한 횟수, 튜터리얼 강제 입력을 위해서 필요함
	
	// 베이스 히트 등장시간
	protected float remainHitSignShowTime;
	
	// 조사 위치
	protected float initialComboMsgLocalPositionX;
	protected float initialComboCountLabelLocalPositionX;
	
	// 유니티 엔진
	
	/// <summary>
	/// 초기화 처리(인스턴스화 이후, 게임 오브젝트가 활성 상태로 변경 때, 씬이 로딩되어 그 이 곳에서 한번만 처리 됨)
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// Caps rendering at 60 frames per second for the whole application, not only this scene.
		UnityEngine.Application.targetFrameRate = 60; // 프레임 속도 제한 

		thisGameObject = this.gameObject;
		
		// FindGameObjectWithTag returns null when no object carries the tag, so the scene must
		// contain a FrontLinePoint object or this line throws.
		Global.frontLinePositionX = GameObject.FindGameObjectWithTag("FrontLinePoint").transform.position.x;
		
		// Global에 실시간으로 남아있는 집계 기능 일단 초기화
		Global.stageObstacleColliderList.Clear();
		
	    // 배틀시 Base 체력바 출력 기준 정의
	    baseHpBarLength = maxBaseHpPointTransform.position.x - minBaseHpPointTransform.position.x;
		
		// 플레이 중 몬스터 표시 버튼 이벤트 소환
		for (int i = 0; i < enemyButtons.Length; i++) {
			UIStateToggleBtn stateBtn = enemyButtons[i];
			stateBtn.data = i;
			stateBtn.AddValueChangedDelegate(OnEnemyButtonClicked);	
		}

		// 폭격 지원 버튼 이벤트 소환
		for (int i = 0; i < 2; i++) {
			UIButton button = supportButtons[i];
			button.data = i;
			button.AddValueChangedDelegate(OnSupportButtonClicked);	
		}
		
		// 부비트랩 선택 버튼 이벤트 소환
		for (int i = 0; i < trapButtons.Length; i++) {
			UIButton button = trapButtons[i];
			button.data = i;
			button.AddValueChangedDelegate(OnTrapSelectButtonClicked);	
		}
		
		// Both slots load the weapons they saved; survival saves its full arsenal at a new game.
		// 보유한 무기 로딩 처리하기
		for (int row = 0; row < 6; row ++) {
			for (int column = 0; column < 3; column ++) {
				// The key is built from zero-padded indices, for example row 2, column 1, slot
				// 0 gives "have_weapon_02_01_in_slot_00". A missing key reads as 0, so the
				// weapon counts as not owned.
				if (PlayerPrefs.GetInt("have_weapon_" + string.Format("{0:D2}", row) + "_" + string.Format("{0:D2}", column) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) != 0) {
					Global.haveWeapons[row, column] = true;
				} else {
					Global.haveWeapons[row, column] = false;
				}
			}
			// 무기의 종류만 불러옴. 실제 입력시에만 바뀜
			Global.equippedWeaponLevels[row] = PlayerPrefs.GetInt("equip_weapon_level_" + string.Format("{0:D2}", row) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			Global.haveWeaponAmmoCounts[row] = PlayerPrefs.GetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", row) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
		}	
		
		// 무기 디테일 보유 정보 불러오기
		for (int i = 0; i < 12; i ++) {
			Global.haveWeaponDetails[i] = (PlayerPrefs.GetInt("have_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) != 0);
			Global.equippedWeaponDetails[i] = PlayerPrefs.GetInt("equip_weaponDetail_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			Global.haveWeaponDetailAmmoCounts[i] = PlayerPrefs.GetInt("have_weaponDetail_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
		}
		
		// 출현하는 몬스터 버튼 표시
		// 예상 플레이 시간, 스코어 패널에 표시할 내용들 정리
		if (Global.currentSlotIdx == 1) {						// 서바이벌 모드 UI 표시 제어
			currentRecordLabel.Hide(false);
			bestRecordLabel.Hide(false);
			// A missing key falls back to 0, so a first survival run has no best time.
			Global.bestSurvivalTime = PlayerPrefs.GetFloat("best_survival_time", 0);		// 서바이벌 모드 기록 로딩
			bestRecordLabel.Text = string.Format("最佳记录 :杀敌 {0}", Global.bestKillsCount[Global.currentSlotIdx]);

			// 서바이벌 모드 스테이지 정보 조작. 각 챕터의 20 ~ 79번 스테이지 정보를 슬롯1 전용 지원 스테이지 정보로 합침
			Global.currentStageInfo = new StageInfo();
			Global.currentStageInfo.title = "SURVIVAL";
			Global.currentStageInfo.barrelCount = 1;
			Global.currentStageInfo.defenseLineStep = 100;
			Global.currentStageInfo.waveInfoList = new System.Collections.Generic.List<WaveInfo>();
			for (int chapterIdx = 0; chapterIdx < Global.chapterInfoList.Count; chapterIdx++) {
				System.Collections.Generic.List<StageInfo> stageInfoList = Global.chapterInfoList[chapterIdx].stageInfoList;
				// Stages 20 to 79 are read by index, so each chapter's stageInfoList must hold at
				// least 80 entries or this throws.
				for (int stageIdx = 20; stageIdx < 80; stageIdx ++) {
					StageInfo stageInfo = stageInfoList[stageIdx];
					for (int waveIdx = 0; waveIdx < stageInfo.waveInfoList.Count; waveIdx ++) {
						Global.currentStageInfo.waveInfoList.Add(stageInfo.waveInfoList[waveIdx]);
					}
				}	
			}
			
			// 합쳐진 정보 무작위로 변경
            int iListCount = Global.currentStageInfo.waveInfoList.Count;
            // Each slot is swapped with a random index drawn from the whole list. The list keeps
            // the same waves and the same count; only their order changes. An empty list skips the
            // loop.
            for (int waveIdx = 0; waveIdx < iListCount; ++waveIdx) {
                // Random.Range with int arguments excludes the upper bound, so the index stays
                // within 0 to iListCount - 1.
                int iRandSrcIndex = UnityEngine.Random.Range(0, iListCount);
                WaveInfo pRandInfo = Global.currentStageInfo.waveInfoList[waveIdx];
                Global.currentStageInfo.waveInfoList[waveIdx] = Global.currentStageInfo.waveInfoList[iRandSrcIndex];
                Global.currentStageInfo.waveInfoList[iRandSrcIndex] = pRandInfo;
            }

			// 서바이벌 모드는 모든 유닛을 등장시킴
			for (int unitIdx = 0; unitIdx < 10; unitIdx ++) {
				appearedUnitsInCurrentStage[unitIdx] = true;
				newUnitsInCurrentStage[unitIdx] = false;
			}
		} 
		// 일반 스테이지
		else {
			
			// 지원 항목 보유 정보 불러오기
			for (int i = 0; i < 2; i ++) {
				Global.haveSupportAmmoCounts[i] = PlayerPrefs.GetInt("have_support_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
				// The battle count is kept within 0 and the per-support maximum. For example, a
				// saved 12 with a max of 5 gives 5; a negative saved value gives 0. The owned
				// count itself is kept unclamped.
				Global.battleSupportAmmoCounts[i] = Mathf.Clamp(Global.haveSupportAmmoCounts[i], 0, Global.supportMaxAmmoCounts[i]);			// 최대 탄약을 넘을 수 없음
			}
			
			// 트랩 보유 정보 불러오기
			for (int i = 0; i < 2; i ++) {
				Global.haveTrapAmmoCounts[i] = PlayerPrefs.GetInt("have_trap_ammo_count_" + string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			// 기지 관련 정보 불러오기
			Global.currentBaseHpLevel = PlayerPrefs.GetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			// A slot with no saved value reads 0 here.
			Global.remainBaseHp = PlayerPrefs.GetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));

			// 일반 스테이지는 베스트 기록 숨기기
			currentRecordLabel.Hide(true);
			bestRecordLabel.Hide(true);
			// The stage is picked by the slot's chapter and stage index. Both must be in range for
			// their lists.
			System.Collections.Generic.List<StageInfo> stageInfoList = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]].stageInfoList;
			Global.currentStageInfo = stageInfoList[Global.currentStageIdxs[Global.currentSlotIdx]];
			
			// 새로 등장하는 유닛의 경우 버튼에 표시하기
			for (int i = 0; i <= Global.currentStageIdxs[Global.currentSlotIdx] - 1; i ++) {
				StageInfo stageInfo = stageInfoList[i];
				for (int j = 0; j < stageInfo.waveInfoList.Count; j ++) {
					WaveInfo waveInfo = stageInfo.waveInfoList[j];
					appearedUnits[(int)waveInfo.unitType] = true;
				}
			}
			
			// This must run after the loop above, because a unit is new only if no earlier stage
			// has marked it in appearedUnits. Duplicate waves of one unit just set the same flags
			// again.
			for (int waveIdx = 0; waveIdx < Global.currentStageInfo.waveInfoList.Count; waveIdx ++) {
				WaveInfo waveInfo = Global.currentStageInfo.waveInfoList[waveIdx];
				if (!appearedUnits[(int)waveInfo.unitType]) {
					newUnitsInCurrentStage[(int)waveInfo.unitType] = true;
				}
				appearedUnitsInCurrentStage[(int)waveInfo.unitType] = true; 
			}
		}
		
		// 챕터에 맞는 방어선 위치 조정
		Global.firstDefenseLinePositionX = Global.currentStageInfo.defenseLineStep * Global.DefenseLineInterval + Global.DefenseLineStartPositionX;
		// The second line is always exactly one DefenseLineInterval past the first, because it
		// uses step + 1. With step 3 it sits at 4 * interval + start.
		Global.secondDefenseLinePositionX = (Global.currentStageInfo.defenseLineStep + 1) * Global.DefenseLineInterval + Global.DefenseLineStartPositionX;

		// Only x is replaced. The y and z values set in the scene are kept, so lines stay on their
		// placed height and depth.
		defenseLines[0].transform.position = new Vector3(Global.firstDefenseLinePositionX, defenseLines[0].transform.position.y, defenseLines[0].transform.position.z);
		defenseLines[1].transform.position = new Vector3(Global.secondDefenseLinePositionX, defenseLines[1].transform.position.y, defenseLines[1].transform.position.z);
		
		// 현재 출현하는 몬스터에 대해서 버튼 표시
		for (int i = 0; i < 10; i ++) {
			// A button is shown if the unit appeared in an earlier stage or appears now. Units
			// that have never appeared stay hidden.
			if (appearedUnits[i] || appearedUnitsInCurrentStage[i]) {
				enemyButtons[i].Hide(false);
			    BoxCollider boxCollider = enemyButtons[i].gameObject.GetComponent<BoxCollider>();
				// Every shown button gets the same 1.5 x 1.5 collider, whatever its sprite size.
				// The button must carry a BoxCollider or GetComponent returns null here.
				boxCollider.size = new Vector3(1.5f, 1.5f, 1);
				
				// 출현하는 몬스터에 대해서 양철판으로 가릴 지 결정
				// 출현하는 유닛 전부에 대해서 새로운 유닛이라면 알림 표시
				if (appearedUnitsInCurrentStage[i]) {
					// State 0 marks units present in this stage. State 1 below marks units only
					// seen in earlier stages.
					enemyButtons[i].SetState(0);
					
					// 서바이벌 모드가 아니면서 새로운 유닛인 경우 렌더 뷰 세팅후 기존 텍스트 트래그와 같은 방식으로 처리
					if (newUnitsInCurrentStage[i]) {
						// The NEW tag is made per new unit and parented to its button. A local z
						// of -1 places it in front of the button, and renderCamera ties it to the
						// UI camera.
						GameObject newTextTag = (GameObject)GameObject.Instantiate(newTextTagPrefab, Vector3.zero, Quaternion.identity);
						newTextTag.GetComponent<PackedSprite>().renderCamera = uiCamera;
						newTextTag.transform.parent = enemyButtons[i].transform;
						newTextTag.transform.localPosition = new Vector3(0, 0, -1f);
					}
				} else {
					enemyButtons[i].SetState(1);
				}
			} else {
				enemyButtons[i].Hide(true);
			}
		}	
		
		/* 여기서부터는 텍스트 처리 */
		// 대미지 텍스트, 빨간색
		damageText.material.color = Color.red;
		
		readyText.Text = Localize.textBattleReady;
		goText.Text = Localize.textBattleGo;
		bonusStageText.Text = Localize.textBattleBonusStage;
		noAmmoText.Text = Localize.textBattleNoAmmo;
		reloadText.Text = Localize.textBattleReload;
		landMineDetectedText.Text = Localize.textBattleLandMineDetected;
		noTntText.Text = Localize.textBattleNoTnt;
		notAllowedIndoorsText.Text = Localize.textBattleNotAllowedIndoors;
		
		pauseResumeText.Text = Localize.textBattleResume;
		pauseRestartText.Text = Localize.textBattleRestart;
		pauseExitText.Text = Localize.textBattleExit;
		resultContinueText.Text = Localize.textBattleContinue;
		resultSurvivalRetryText.Text = Localize.textBattleTryAgain;
		resultTryAgainText.Text = Localize.textBattleTryAgain;
		resultExitText.Text = Localize.textBattleExit;
		
		helpPauseText.Text = Localize.textBattleHelpPauseText;
		helpTriggerText.Text = Localize.textBattleHelpTriggerText;
		helpReloadAmmoText.Text = Localize.textBattleHelpReloadAmmoText;
		helpChangeWeaponText.Text = Localize.textBattleHelpChangeWeaponText;
		helpAirSupportText.Text = Localize.textBattleHelpAirSupportText;
		helpAmmoCountText.Text = Localize.textBattleHelpAmmoCountText;
		helpBaseHpText.Text = Localize.textBattleHelpBaseHpText;
		helpTntText.Text = Localize.textBattleHelpTntText;
		helpAimingText.Text = Localize.textBattleHelpAimingText;
		helpPlayerBaseText.Text = Localize.textBattleHelpPlayerBaseText;
		
		dropCoinText.Text = Localize.textBattleDropCoin;
		earnedCoinText.Text = Localize.textBattleEarnedCoin;
		
		// swipeRateSensitivity정보 로딩
		if (PlayerPrefs.HasKey("swipe_rate_sensitivity")) {
			Global.swipeRateSensitivity = PlayerPrefs.GetFloat("swipe_rate_sensitivity");
		} else {		// 기본값 넣기
			Global.swipeRateSensitivity = 0.8f;
		}
		// The slider starts at the loaded sensitivity rather than its own inspector value.
		swipeRateSensitivitySlider.defaultValue = Global.swipeRateSensitivity;
	}
	
	/// <summary>
	/// 전투 씬 라이트맵 설정기
	/// root 아래의 모든 자식 객체 렌더러를 설정하기 위해 재귀적으로 만들어짐
	/// </summary>
	/// <param name='parentTransform'>
	/// Parent transform.
	/// </param>
	private void SetLightmap(Transform parentTransform, int mapIdx) {
		// Iterating a Transform yields its direct children. The recursion below therefore walks
		// the whole subtree, depth first.
		foreach (Transform child in parentTransform) {
			// This skips the parent itself if it ever appears among its children, which keeps the
			// recursion from calling itself on the same node.
			if (child == parentTransform) {
				continue;	
			}
			
			// 프리팹인 경우 자식으로 한 번만 존재하지만, 애니메이션이 실행된 경우 여러 개의 자식 객체를 가짐
			SetLightmap(child, mapIdx);
		}			
	}
}
