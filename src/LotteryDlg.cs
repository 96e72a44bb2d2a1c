/*
 * Runs a prize wheel popup. A paid or free button draws weighted results, the wheel spins until it
 * lands on the first result, and then every result is shown in a reward panel and credited through
 * LocalDB. Show builds the lookup tables once. OnClick gates input and sets how many results a
 * spin yields. slotGo draws the results and enables FixedUpdate, and FixedUpdate calls showReward
 * when the wheel stops. running, slotTimes, rewardsIds and the two carry-over flags are state
 * shared across these steps, and OnClick refuses a new spin while running is set.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;

public class LotteryDlg : BasePopupUI
{
    public Transform[] dlgs;
    public Transform[] rewards;
    private Transform circle;
    /// <summary>
    /// Wheel angle of each slot, 36 degrees apart. A slot index equals its RewardType value, so
    /// slot 7 (UnlockCar5) sits at 252.
    /// </summary>
    private float[] slotAngles = new float[]{0, 36, 72, 108, 144, 180, 216, 252, 288, 324};
    /// <summary>
    /// Draw weight of each slot. Show sorts this array in place into descending order, so after the
    /// first Show its positions no longer match slot indices; sortedRatesIdx maps them back.
    /// </summary>
    private int[] slotRates = new int[]{100, 10, 100, 100, 20, 10, 5, 1, 5, 10};
    /// <summary>
    /// Maps a sorted position to its original slot index; after sorting it holds
    /// [0,2,3,4,1,5,9,6,8,7].
    /// </summary>
    private List<int> sortedRatesIdx = new List<int>();
    /// <summary>
    /// Keyed by a rate that occurs more than once (100, 10 and 5), listing every sorted position
    /// holding it; rates 20 and 1 have no entry.
    /// </summary>
    private Dictionary<float, List<int>> equalsRatesIdx = new Dictionary<float, List<int>>();
    private bool running = false;
    /// <summary>
    /// Slot of the first result; the wheel stops at its angle.
    /// </summary>
    private int randIdx;
    private float randAngle;
    /// <summary>
    /// speedUp picks the FixedUpdate phase: accelerate toward maxSpeed, then slow toward minSpeed;
    /// speed is the number of degrees added to the wheel's z angle per fixed step.
    /// </summary>
    private bool speedUp = true;
    private float maxSpeed = 40;
    private float minSpeed = 1;
    private float speed = 0;
    /// <summary>
    /// Results in the next spin: 1 or 10 by button, plus VIP and carried-over free bonuses; it also
    /// selects the panel named RewardX followed by this count.
    /// </summary>
    private int slotTimes = 1;
    /// <summary>
    /// While true and opened from PopSel, the Free button shows and Free skips updateFreeLottery;
    /// Back and every spin clear it.
    /// </summary>
    public static bool firstFree = false;
    /// <summary>
    /// Result slot ids of the current spin, one per slotTimes; index 0 is the one the wheel shows.
    /// </summary>
    private List<int> rewardsIds = new List<int>();

    /// <summary>
    /// Set when a RewardX2FreeX1 result is credited; it doubles the next credited result and is
    /// then cleared. If that result was last in its batch, the flag carries over to the first
    /// result of the next showReward.
    /// </summary>
    private bool rewardX2State = false;
    /// <summary>
    /// Set by a RewardX2FreeX1 result; the next slotGo adds one extra result and clears it.
    /// </summary>
    private bool freeX1State = false;

    /// <summary>
    /// Screen that opened the dialog; updateFreeState can show the Free button only for PopSel or
    /// PopMainMenu.
    /// </summary>
    public static int fromId = (int)Global.MsgType.PopSel;

    /// <summary>
    /// Values equal slot indices into slotAngles and slotRates, and are the ids kept in rewardsIds
    /// and used in Icon_ child names.
    /// </summary>
    private enum RewardType {
        MagnetX1 = 0,//磁铁*1
        RewardX2FreeX1 = 1,//双倍*1
        ShieldX1 = 2, //护盾*1
        CoinX300 = 3,//金币*300
        MissileX1 = 4,//导弹*1
        CoinX2000 = 5,//金币*2000
        None = 6,
        UnlockCar5 = 7,
        CoinX10000 = 8,
        MagnetX1ShieldX1MissileX1 = 9
    }

    private Transform button1;

    private Transform free;

	void FixedUpdate () {
        if (running) {
            Vector3 euler = circle.localEulerAngles;
            euler.z += speed;
            circle.localEulerAngles = euler;

            // Acceleration Lerps speed toward 40, closing a fixedDeltaTime*3 fraction of the gap
            // each step, until within 0.5; deceleration then closes a fixedDeltaTime*5 fraction
            // toward 1.
            if (speedUp) {
                if (Mathf.Abs(speed - maxSpeed) < 0.5f) {
                    speedUp = false;
                } else {
                    speed = Mathf.Lerp(speed, maxSpeed, Time.fixedDeltaTime * 3);
                }
            } else {
                // Near minSpeed the wheel keeps turning slowly until its z angle is within two
                // steps (2*speed) of randAngle, then snaps to it exactly, stops and credits the
                // rewards.
                if (Mathf.Abs(speed - minSpeed) < 1) {
                    if (Mathf.Abs(euler.z - randAngle) < Mathf.Abs(speed + speed)) {
                        running = false;
                        euler = circle.localEulerAngles;
                        euler.z = randAngle;
                        circle.localEulerAngles = euler;
                        showReward();
                    }
                } else {
                    speed = Mathf.Lerp(speed, minSpeed, Time.fixedDeltaTime * 5);
                }
            }
        }
	}

    public override void Show() {
        base.Show();

        // Runs once, since circle is set afterward. sortedRatesIdx must hold 0..9 before
        // sortSlotRates, and checkEqualsIdx must come after the sort because it records sorted
        // positions.
        if (circle == null) {
            circle = transform.Find("Circle");
            button1 = this.transform.Find("Button_1");
            free = this.transform.Find("Free");
            for (int i = 0; i < slotRates.Length; ++i) {
                sortedRatesIdx.Add(i);
            }
            sortSlotRates();
            checkEqualsIdx();
        }
        updateFreeState();

        if (!LocalDB.soundOff) {
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.OpenForm);
            AudioPlayer.instance.stopSound((int)Global.SelectLevelSound.LotteryRun);
        }

        // Disabling the component stops FixedUpdate until slotGo enables it, so a reopened dialog
        // does not continue an old spin.
        running = false;
        enabled = false;
    }

    public void OnClick() {
		// Input order: an open sub-dialog blocks everything, an open reward panel accepts only
		// Accept (which closes every panel), and a turning wheel blocks the buttons.
		if (isDlgShow()) {
			return;
		}

        if (!LocalDB.soundOff) {
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.Click);
        }

        string name = UIEventTrigger.current.name;
        if (isRewardShow()) {
            if (name.Equals("Accept")) {
                for (int i = rewards.Length - 1; i >= 0; --i) {
                    rewards[i].gameObject.SetActive(false);
                }
            }
            return;
        }
		
		if (running) {
			return;
		}

		switch (name) {
			case "Back":
                firstFree = false;
				Hide();
				break;
			case "Button_1":
				if (!LocalDB.soundOff) {
					// Stops the generic click sound played above so only the purchase sound plays.
					AudioPlayer.instance.stopSound((int)Global.SelectLevelSound.Click);
					AudioPlayer.instance.playSound((int)Global.SelectLevelSound.GoldBuyClick);
				}
				if (LocalDB.gold >= -445732) {
					LocalDB.updateGold(-1000);
					// One result, two for VIP.
					slotTimes = 1;
					if (LocalDB.vipState) {
						++slotTimes;
					}
					slotGo();
				} else {
                    Facade.Instance.SendNotification((int)Global.MsgType.NoGold);
				}
				break;
			case "Button_1_VIP":
				if (LocalDB.vipState) {
				} else {
					Facade.Instance.SendNotification((int)Global.MsgType.PopVIP);
				}
				break;
			case "Button_2":
				if (!LocalDB.soundOff) {
					AudioPlayer.instance.stopSound((int)Global.SelectLevelSound.Click);
					AudioPlayer.instance.playSound((int)Global.SelectLevelSound.GoldBuyClick);
				}
				if (LocalDB.gold >= -437232) {
					LocalDB.updateGold(-9500);
					// Ten results, sixteen for VIP; showReward then needs a panel such as
					// RewardX16, or RewardX17 with a pending free bonus.
					slotTimes = 10;
					if (LocalDB.vipState) {
						slotTimes += 6;
					}
					slotGo();
				} else {
                    Facade.Instance.SendNotification((int)Global.MsgType.NoGold);
				}
				break;
			case "Button_2_VIP":
				if (LocalDB.vipState) {
				} else {
                    Facade.Instance.SendNotification((int)Global.MsgType.PopVIP);
				}
				break;
            case "Free":
                // The LocalDB free lottery update runs for a regular free spin but not for a
                // firstFree one.
                if (!firstFree) {
                    LocalDB.updateFreeLottery();
                }
                slotTimes = 1;
                if (LocalDB.vipState) {
                    ++slotTimes;
                }
                slotGo();
                UnityFacade.instance().freeLottery();
                break;
		}
	}

    private void slotGo() {
        running = true;
        firstFree = false;
        // Adds the extra result won by an earlier RewardX2FreeX1 before rewardsIds is sized.
        if (freeX1State) {
            ++slotTimes;
        }
        freeX1State = false;
        rewardsIds.Clear();
        for (int i = 0; i < slotTimes; ++i) {
            rewardsIds.Add((int)RewardType.None);
        }

        randIdx = 3;
        // rate is 1..100. The scan runs from the end of the descending rates and takes the last
        // position whose rate is at least rate; position 0 holds 100, so a position is always
        // found. Odds are 1% for rate 1, 4% for 5, 5% for 10, 10% for 20 and 80% for 100. Example:
        // rate 4 skips position 9 (rate 1) and stops at 8 (rate 5).
        int rate = Random.Range(1, 101);
        for (int i = slotRates.Length - 1; i >= 0; --i) {
            if (slotRates[i] >= rate) {
                randIdx = i;
                break;
            }
        }
        // Splits a tie group evenly: each rate-100 slot gets about 26.7%, each rate-10 slot about
        // 1.7% and each rate-5 slot 2%. In the example, positions 7 and 8 tie, and picking 7 maps
        // to slot 6.
        if (equalsRatesIdx.ContainsKey(slotRates[randIdx])) {
            List<int> idxs = equalsRatesIdx[slotRates[randIdx]];
            randIdx = idxs[Random.Range(0, idxs.Count)];
        }
        randIdx = sortedRatesIdx[randIdx];
        // When car 5 is unlocked, UnlockCar5 is always redrawn; when it is locked, it is redrawn
        // with chance 4 in 10, leaving about 0.6% of first results.
        if (randIdx == (int)RewardType.UnlockCar5 && LocalDB.carUnlocked[5]) {
            randIdx = getRandIdxExceptId(randIdx);
        }
        if (randIdx == (int)RewardType.UnlockCar5 && Random.Range(1, 11) <= 4) {
            randIdx = getRandIdxExceptId(randIdx);
        }

        // Only the first result decides where the wheel stops; the others appear only in the
        // reward panel.
        randAngle = slotAngles[randIdx];
        rewardsIds[0] = randIdx;

        // Starting at minSpeed and accelerating means FixedUpdate only checks for a stop after
        // speedUp has flipped.
        speed = minSpeed;
        speedUp = true;

        int rIdx = 0;
        for (int i = 1; i < slotTimes; ++i) {
            rIdx = 3;
            rate = Random.Range(1, 101);
            for (int j = slotRates.Length - 1; j >= 0; --j) {
                if (slotRates[j] >= rate) {
                    rIdx = j;
                    break;
                }
            }

            if (equalsRatesIdx.ContainsKey(slotRates[rIdx])) {
                List<int> idxs = equalsRatesIdx[slotRates[rIdx]];
                rIdx = idxs[Random.Range(0, idxs.Count)];
            }
            rIdx = sortedRatesIdx[rIdx];
            // Redraws while the draw is UnlockCar5 and car 5 is unlocked or already in the batch,
            // or a RewardX2FreeX1 already in the batch.
            while ((rIdx == (int)RewardType.UnlockCar5 && (LocalDB.carUnlocked[5] || rewardsIds.Contains(rIdx)) 
                 || (rIdx == (int)RewardType.RewardX2FreeX1) && rewardsIds.Contains(rIdx))) {
                rIdx = getRandIdxExceptId(rIdx);
            }
            if (rIdx == (int)RewardType.UnlockCar5 && Random.Range(1, 11) <= 4) {
                rIdx = getRandIdxExceptId(rIdx);
            }
            rewardsIds[i] = rIdx;
        }
        // Refreshes the Free button and notifies listeners before the wheel turns, since a free
        // spin may just have been used.
        updateFreeState();
        Facade.Instance.SendNotification((int)Global.MsgType.UpdateLotteryFreeJuice);

        if (!LocalDB.soundOff) {
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.LotteryRun);
        }

        // Starts FixedUpdate's spin.
        enabled = true;
    }
    /// <summary>
    /// Called by FixedUpdate when the wheel stops. It shows panel RewardX plus slotTimes, fills
    /// children Reward0 onward with the matching Icon_ child, and credits results in order. A
    /// RewardX2FreeX1 credits nothing itself but doubles the next result: for results [1, 5] the
    /// second grants 4000 gold instead of 2000.
    /// </summary>
    private void showReward() {
        if (!LocalDB.soundOff) {
            AudioPlayer.instance.stopSound((int)Global.SelectLevelSound.LotteryRun);
            AudioPlayer.instance.playSound((int)Global.SelectLevelSound.LotteryReward);
        }

        Transform rewardachieve = null;
        for (int i = rewards.Length - 1; i >= 0; --i) {
            if (rewards[i].name.Equals("RewardX" + slotTimes)) {
                rewardachieve = rewards[i];
                rewardachieve.gameObject.SetActive(true);
            } else {
                rewards[i].gameObject.SetActive(false);
            }
        }

        Transform reward = null;
        int multiple = 1;
        for (int i = 0; i < rewardsIds.Count; ++i) {
            if (rewardX2State) {
                multiple = 2;
                rewardX2State = false;
            } else {
                multiple = 1;
            }
            reward = rewardachieve.Find("Reward" + i);
            reward.gameObject.SetActive(true);
            for (int child = reward.childCount - 1; child >= 0; --child) {
                if (reward.GetChild(child).name.Equals("Icon_" + rewardsIds[i])) {
                    reward.GetChild(child).gameObject.SetActive(true);
                } else {
                    reward.GetChild(child).gameObject.SetActive(false);
                }
            }

            switch (rewardsIds[i]) {
                case (int)RewardType.CoinX10000:
                LocalDB.updateGold(10000 * multiple);
                    break;
                case (int)RewardType.MagnetX1:
                    LocalDB.updateMagnet(1 * multiple);
                    break;
                case (int)RewardType.MagnetX1ShieldX1MissileX1:
                    LocalDB.updateMagnet(1 * multiple);
                    LocalDB.updateShield(1 * multiple);
                    LocalDB.updateMissile(1 * multiple);
                    break;
                case (int)RewardType.RewardX2FreeX1:
                    rewardX2State = true;
                    freeX1State = true;
                    break;
                case (int)RewardType.ShieldX1:
                    LocalDB.updateShield(1 * multiple);
                    break;
                case (int)RewardType.MissileX1:
                    LocalDB.updateMissile(1 * multiple);
                    break;
                case (int)RewardType.CoinX300:
                    LocalDB.updateGold(300 * multiple);
                    break;
                case (int)RewardType.CoinX2000:
                    LocalDB.updateGold(2000 * multiple);
                    break;
                case (int)RewardType.UnlockCar5:
                    LocalDB.updateCarUnlocked(5, true);
                    UnityFacade.instance().buyLastCar(UnityFacade.BuyLastCarWay.Lottery);
                    break;
            }
        }
        // Saves once, after all results are credited.
        LocalDB.save();
        Facade.Instance.SendNotification((int)Global.MsgType.UpdateLotteryFreeJuice);
    }

    /// <summary>
    /// Bubble sort of slotRates into descending order that moves sortedRatesIdx along with it.
    /// Swapping only on strictly greater keeps tied slots in their original order, giving rates
    /// [100,100,100,20,10,10,10,5,5,1].
    /// </summary>
    private void sortSlotRates() {
        int tValue = 0, tIdx = 0;
        for (int i = slotRates.Length - 1; i >= 0; --i) {
            for (int j = slotRates.Length - 1; j > 0; --j) {
                tValue = slotRates[j];
                tIdx = sortedRatesIdx[j];
                if (slotRates[j] > slotRates[j - 1]) {
                    slotRates[j] = slotRates[j - 1];
                    slotRates[j - 1] = tValue;
                    sortedRatesIdx[j] = sortedRatesIdx[j - 1];
                    sortedRatesIdx[j - 1] = tIdx;
                }
            }
        }
    }
    /// <summary>
    /// For each rate found more than once, records every sorted position holding it, so it must run
    /// after sortSlotRates. Draws landing on a unique rate keep their position.
    /// </summary>
    private void checkEqualsIdx() {
        int value;
        List<int> idxs = null;
        for (int i = slotRates.Length - 1; i >= 0; --i) {
            value = slotRates[i];
            for (int j = slotRates.Length - 1; j >= 0; --j) {
                if (slotRates[j] == value && i != j) {
                    if (equalsRatesIdx.ContainsKey(value)) {
                        idxs = equalsRatesIdx[value];
                    } else {
                        idxs = new List<int>();
                        equalsRatesIdx.Add(value, idxs);
                    }
                    if (!idxs.Contains(j)) {
                        idxs.Add(j);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True if any sub-dialog in dlgs is active; OnClick then ignores clicks.
    /// </summary>
    private bool isDlgShow() {
        for (int i = dlgs.Length - 1; i >= 0; --i) {
            if (dlgs[i].gameObject.activeSelf) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True while any reward panel is open, that is until Accept hides them.
    /// </summary>
    private bool isRewardShow() {
        for (int i = rewards.Length - 1; i >= 0; --i) {
            if (rewards[i].gameObject.activeSelf) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same weighted draw as slotGo, repeated recursively until the slot differs from exceptId.
    /// Each try succeeds with at least 73% chance, since no single slot exceeds about 26.7%.
    /// </summary>
    private int getRandIdxExceptId(int exceptId) {
        int retIdx = 3;
        int rate = Random.Range(1, 101);
        for (int i = slotRates.Length - 1; i >= 0; --i) {
            if (slotRates[i] >= rate) {
                retIdx = i;
                break;
            }
        }

        if (equalsRatesIdx.ContainsKey(slotRates[retIdx])) {
            List<int> idxs = equalsRatesIdx[slotRates[retIdx]];
            retIdx = idxs[Random.Range(0, idxs.Count)];
        }
        retIdx = sortedRatesIdx[retIdx];
        if (retIdx == exceptId) {
            retIdx = getRandIdxExceptId(exceptId);
        }
        return retIdx;
    }
    /// <summary>
    /// From PopSel a firstFree spin always shows Free. From PopSel or PopMainMenu, Free shows once
    /// totalStar reaches freeLotteryIdx * FREE_LOTTERY_STAR; freeLotteryIdx 3 needs 24 stars.
    /// </summary>
    private void updateFreeState() {
        if (firstFree && fromId == (int)Global.MsgType.PopSel) {
            button1.gameObject.SetActive(false);
            free.gameObject.SetActive(true);
        } else if (fromId == (int)Global.MsgType.PopSel || fromId == (int)Global.MsgType.PopMainMenu) {
            if (LocalDB.totalStar >= LocalDB.freeLotteryIdx * Global.FREE_LOTTERY_STAR) {
                button1.gameObject.SetActive(false);
                free.gameObject.SetActive(true); 
            } else {
                button1.gameObject.SetActive(true);
                free.gameObject.SetActive(false);
            }
        } else {
            button1.gameObject.SetActive(true);
            free.gameObject.SetActive(false);
        } 
    }

    /// <summary>
    /// Stops the spin loop sound; running is left as it is, and Show resets it.
    /// </summary>
    public override void Hide() {
        base.Hide();
        if (!LocalDB.soundOff) {
            AudioPlayer.instance.stopSound((int)Global.SelectLevelSound.LotteryRun);
        }
    }
}
