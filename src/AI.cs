using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The computer's turn in Alphago mode. Calculate picks the closest pair of a computer stone
/// (attacker) and a player stone (target), shows it, waits a moment and shoots hard enough to carry
/// the target off the board. Each skill roll shows on its light (Singleton.InvokeSkill).
/// </summary>
public class AI
{
    public class ResultOfCheck {
        public Stone attacker, target;

        public void SetAttacker(Stone stone) {
            attacker = Replace(attacker, stone);
            if (stone != null) {
                stone.SelectedAsAttacker();
            }
        }

        public void SetTarget(Stone stone) {
            target = Replace(target, stone);
            if (stone != null) {
                stone.SelectedAsTarget();
            }
        }

        // Unmarks the stone chosen before.
        private static Stone Replace(Stone before, Stone stone) {
            if (before != null) {
                before.UnSelected();
            }
            return stone;
        }
    }

    public ResultOfCheck resultOfCheck = new ResultOfCheck();

    // A stone's diameter: a stone whose centre is nearer than this to the attacker's path is in the way.
    private const float stoneSize = 1.0f;

    private GameObject drawAiLine;
    private LineRenderer lineAiAttacker, lineAiTarget;
    private List<Stone> comStones, myStones;

    public AI(GameObject drawAiLine, LineRenderer lineAiAttacker, LineRenderer lineAiTarget) {
        this.drawAiLine = drawAiLine;
        this.lineAiAttacker = lineAiAttacker;
        this.lineAiTarget = lineAiTarget;
    }

    public void Init(List<Stone> comStones, List<Stone> myStones) {
        this.comStones = comStones;
        this.myStones = myStones;
        foreach (ProcessingResult light in Singleton.Instance.skillLights) {
            light.Init();
        }
    }

    /// <summary>
    /// With checkHurdle, a clear pair is taken over a closer one with a stone in the way.
    /// </summary>
    public IEnumerator Calculate() {
        bool checkHurdle = Roll(Singleton.SkillName.checkHurdle);
        Stone attacker = null, target = null;
        float best = float.MaxValue;
        bool bestClear = false;
        foreach (Stone com in comStones) {
            foreach (Stone my in myStones) {
                float distance = Vector3.Distance(com.thisT.position, my.thisT.position);
                bool clear = !checkHurdle || IsClear(com, my);
                if (clear && !bestClear || clear == bestClear && distance < best) {
                    attacker = com;
                    target = my;
                    best = distance;
                    bestClear = clear;
                }
            }
        }
        resultOfCheck.SetAttacker(attacker);
        resultOfCheck.SetTarget(target);
        Vector3 from = attacker.thisT.position, targetPos = target.thisT.position;

        drawAiLine.SetActive(true);
        lineAiAttacker.SetPosition(0, from);
        lineAiAttacker.SetPosition(1, targetPos);
        lineAiTarget.SetPosition(0, targetPos);
        lineAiTarget.SetPosition(1, targetPos + (targetPos - from).normalized * 2 * target.maxPosValue);
        yield return new WaitForSeconds(1.0f);

        // Under drag a stone slides speed / drag, so this speed carries the attacker to the target
        // and the target on past any edge of the board.
        float speed = (best + 3 * target.maxPosValue) * attacker.thisR.drag;
        float power = speed * attacker.thisR.mass / Time.deltaTime;
        if (Roll(Singleton.SkillName.straightShot)) {
            attacker.Shoot(targetPos, power);
        }
        else if (Roll(Singleton.SkillName.angleShot)) {
            // Within this angle the attacker's path still meets the target.
            float maxAngle = Mathf.Asin(Mathf.Min(1, stoneSize / best)) * Mathf.Rad2Deg;
            attacker.ShootAngle(targetPos, Random.Range(-0.5f, 0.5f) * maxAngle);
        }
        else {
            attacker.Shoot((targetPos - from).normalized * power);
        }
        drawAiLine.SetActive(false);
    }

    private bool Roll(Singleton.SkillName skill) {
        return Singleton.Instance.InvokeSkill((int)skill);
    }

    private bool IsClear(Stone attacker, Stone target) {
        Vector3 from = attacker.thisT.position, path = target.thisT.position - from;
        foreach (Stone stone in comStones.Concat(myStones)) {
            float along = Vector3.Dot(stone.thisT.position - from, path) / path.sqrMagnitude;
            if (stone != attacker && stone != target && along > 0 && along < 1
                && Vector3.Distance(stone.thisT.position, from + path * along) < stoneSize) {
                return false;
            }
        }
        return true;
    }
}
