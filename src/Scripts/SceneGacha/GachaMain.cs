/*
 * Hosts the gacha scene's menu, buy and result tasks in a TaskSwitcher. Awake registers this
 * object with Context and creates one RequestGacha that the menu and buy tasks share. Each
 * OnEnable hides the menu panel, builds a new switcher and tasks, and starts on the menu.
 * OnDisable deactivates the current task. SwitchTaskBuy copies purchase parameters into the buy
 * task and then activates it.
 */
using UnityEngine;

namespace SceneGacha 
{
    public class GachaMain : MonoBehaviour
    {
        //==================================================

        public TaskGachaMenu taskMenu { get; set; }

        public TaskGachaBuy taskBuy { get; set; }

        public TaskGachaResult taskResult { get; set; }


        /// <summary>
        /// Created once in Awake, so the same request object is reused across every enable/disable
        /// cycle.
        /// </summary>
        RequestGacha requestGacha;

        TaskSwitcher taskSwitcher;


        //==================================================

        GameObject PanelGachaMenu = null ;

        /// <summary>
        /// Awake runs before OnEnable, so PanelGachaMenu is already found when OnEnable hides it.
        /// </summary>
        private void Awake()
        {
            Context.Initialize (this);
            requestGacha = new RequestGacha ();

            PanelGachaMenu = Util.Find(this.gameObject, "PanelGachaMenu", true);
        }

        private void Update()
        {
        }

        private void OnEnable()
        {
            DebugTool.Log ();

            GachaMenuPanel component = Util.GetComponent<GachaMenuPanel> (PanelGachaMenu);
            component.SetActive (false);

            taskSwitcher = new TaskSwitcher ();

            GameObject task_tutorial = Util.FindActive ("TutorialMain(Clone)", false);
            // The menu task is told whether a tutorial is running, which is true when an active
            // object named "TutorialMain(Clone)" is found.
            this.taskMenu = new TaskGachaMenu (task_tutorial != null);

            this.taskMenu.SetRequestGacha (requestGacha);
            taskSwitcher.AddTask (this.taskMenu);

            this.taskBuy = new TaskGachaBuy ();
            this.taskBuy.SetRequestGacha (requestGacha);
            taskSwitcher.AddTask (this.taskBuy);

            this.taskResult = new TaskGachaResult ();
            taskSwitcher.AddTask (this.taskResult);

            // Initialize is called only after all three tasks are added, then the menu task
            // becomes active.
            taskSwitcher.Initialize ();

            taskSwitcher.SetActiveTask<TaskGachaMenu> ();
        }

        public void OnDisable()
        {
            DebugTool.Log ();

            // Deactivates the current task; the next OnEnable replaces the switcher anyway.
            taskSwitcher.SetActiveTask (null);

        }

        //==================================================

        public void SwitchTaskBuy (GachaBuyButton button)
        {
            TaskGachaBuy taskBuy = taskSwitcher.GetTask<TaskGachaBuy>();
            taskBuy.gachaStandId = button.gachaStandId;
            taskBuy.gachaId = button.gachaId;
            taskBuy.gachaRound = button.gachaRound;
            taskBuy.paymentType = button.paymentType;
            taskBuy.paymentValue = button.paymentValue;
            taskBuy.gachaChallengeStatus = button.gachaChallengeStatus;
            taskBuy.paymentAmount = button.paymentAmount;

            taskSwitcher.SetActiveTask (taskBuy);
        }
	
        /// <summary>
        /// Same handoff as the overload above, but takes the values directly instead of reading
        /// them from a button.
        /// </summary>
        public void SwitchTaskBuy (int gachaStandId, int gachaId, int gachaRound, int paymentType, long paymentValue, int gachaChallengeStatus, int paymentAmount)
        {
            TaskGachaBuy taskBuy = taskSwitcher.GetTask<TaskGachaBuy>();

            taskBuy.gachaStandId = gachaStandId;
            taskBuy.gachaId = gachaId;
            taskBuy.gachaRound = gachaRound;
            taskBuy.paymentType = paymentType;
            taskBuy.paymentValue = paymentValue;
            taskBuy.gachaChallengeStatus = gachaChallengeStatus;
            taskBuy.paymentAmount = paymentAmount;

            taskSwitcher.SetActiveTask (taskBuy);
        }
    }
}
