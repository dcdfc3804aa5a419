/*
 * Names the counters for seven kinds of simulated play event as one flat enum: steal attempts,
 * at-bat outcomes, hit-ball outcomes, catches, base-running decisions, base throws and throw-outs.
 * Each kind is a block that opens with a bare header member. Entries follow, each built from a
 * prefix, a participant role and either a SkillType abbreviation or an outcome name, then Total_
 * entries per outcome, then a closing _Result member. Values are implicit and sequential from 0,
 * so inserting or reordering any member shifts the number of every member after it.
 */
namespace ObjectPersistence
{
    /// <summary>
    /// Block boundaries by value are StealAttempt 0 to 16, AtBatOutcomes 17 to 51, HitBallOutcomes
    /// 52 to 71, CaughtOut 72 to 92, RunBaseDecision 93 to 118, BaseThrow 119 to 129 and
    /// ThrowOutSuccess 130 to 153.
    /// </summary>
    public enum Metric
    {
        /// <summary>
        /// Runner skills SPD, SLD, STL, FORM and ENERGY and catcher skills THR, FORM and ENERGY are
        /// each followed by YES and NO entries for that role, and in total.
        /// </summary>
        StealAttempt,
        StealAttempt_Runner_Location,
        StealAttempt_Runner_SPD,
        StealAttempt_Runner_SLD,
        StealAttempt_Runner_STL,
        StealAttempt_Runner_FORM,
        StealAttempt_Runner_ENERGY,
        StealAttempt_Runner_YES,
        StealAttempt_Runner_NO,
        StealAttempt_Catcher_THR,
        StealAttempt_Catcher_FORM,
        StealAttempt_Catcher_ENERGY,
        StealAttempt_Catcher_YES,
        StealAttempt_Catcher_NO,
        StealAttempt_Total_YES,
        StealAttempt_Total_NO,
        StealAttempt_Result,

        /// <summary>
        /// Batter, pitcher and catcher each list their skill entries followed by the same five
        /// outcome entries, which the Total_ entries repeat.
        /// </summary>
        AtBatOutcomes,
        AtBatOutcomes_Batter_CON,
        AtBatOutcomes_Batter_POW,
        AtBatOutcomes_Batter_VIS,
        AtBatOutcomes_Batter_FORM,
        AtBatOutcomes_Batter_ENERGY,
        AtBatOutcomes_Batter_Out,
        AtBatOutcomes_Batter_Walk,
        AtBatOutcomes_Batter_HitBall,
        AtBatOutcomes_Batter_HBP,
        AtBatOutcomes_Batter_WildPitch,
        AtBatOutcomes_Pitcher_VEL,
        AtBatOutcomes_Pitcher_CTL,
        AtBatOutcomes_Pitcher_CUR,
        AtBatOutcomes_Pitcher_FORM,
        AtBatOutcomes_Pitcher_ENERGY,
        AtBatOutcomes_Pitcher_Out,
        AtBatOutcomes_Pitcher_Walk,
        AtBatOutcomes_Pitcher_HitBall,
        AtBatOutcomes_Pitcher_HBP,
        AtBatOutcomes_Pitcher_WildPitch,
        AtBatOutcomes_Catcher_CAT,
        AtBatOutcomes_Catcher_FORM,
        AtBatOutcomes_Catcher_ENERGY,
        AtBatOutcomes_Catcher_Out,
        AtBatOutcomes_Catcher_Walk,
        AtBatOutcomes_Catcher_HitBall,
        AtBatOutcomes_Catcher_HBP,
        AtBatOutcomes_Catcher_WildPitch,
        AtBatOutcomes_Total_Out,
        AtBatOutcomes_Total_Walk,
        AtBatOutcomes_Total_HitBall,
        AtBatOutcomes_Total_HBP,
        AtBatOutcomes_Total_WildPitch,
        AtBatOutcomes_Result,

        /// <summary>
        /// This block has two sub-groups, batter hit types and ball direction, each closing with
        /// its own _Result and with no Total_ entries.
        /// </summary>
        HitBallOutcomes,
        /// <summary>
        /// These sub-entries are declared with the spelling HitballOutcomes_, with a lowercase b,
        /// while the header is HitBallOutcomes.
        /// </summary>
        HitballOutcomes_Batter_POW,
        HitballOutcomes_Batter_CON,
        HitballOutcomes_Batter_FORM,
        HitballOutcomes_Batter_ENERGY,
        HitballOutcomes_Batter_Bunt,
        HitballOutcomes_Batter_Infield,
        HitballOutcomes_Batter_Outfield,
        HitballOutcomes_Batter_DeepOutfield,
        HitballOutcomes_Batter_HR,
        HitballOutcomes_Batter_PopFly,
        HitballOutcomes_Batter_Result,
        HitballOutcomes_Direction_Batter,
        HitballOutcomes_Direction_Pitcher,
        HitballOutcomes_Direction_FarLeft,
        HitballOutcomes_Direction_Left,
        HitballOutcomes_Direction_Centre,
        HitballOutcomes_Direction_Right,
        HitballOutcomes_Direction_FarRight,
        HitballOutcomes_Direction_Result,


        /// <summary>
        /// HitType and Fielder_Position sit beside the skill entries and carry no outcome name.
        /// </summary>
        CaughtOut,
        CaughtOut_HitType,
        CaughtOut_Batter_CON,
        CaughtOut_Batter_POW,
        CaughtOut_Batter_FORM,
        CaughtOut_Batter_ENERGY,
        CaughtOut_Batter_CaughtOut,
        CaughtOut_Batter_Grounder,
        CaughtOut_Batter_Error,
        CaughtOut_Fielder_Position,
        CaughtOut_Fielder_CAT,
        CaughtOut_Fielder_JMP,
        CaughtOut_Fielder_FORM,
        CaughtOut_Fielder_ENERGY,
        CaughtOut_Fielder_CaughtOut,
        CaughtOut_Fielder_Grounder,
        CaughtOut_Fielder_Error,
        CaughtOut_Total_CaughtOut,
        CaughtOut_Total_Grounder,
        CaughtOut_Total_Error,
        CaughtOut_Result,

        /// <summary>
        /// Base counts 0Base to 4Base appear for the fielder, the runner and the total, each after
        /// that role's location and skill entries.
        /// </summary>
        RunBaseDecision,
        RunBaseDecision_BallLocation,
        RunBaseDecision_Fielder_THR,
        RunBaseDecision_Fielder_FORM,
        RunBaseDecision_Fielder_ENERGY,
        RunBaseDecision_Fielder_0Base,
        RunBaseDecision_Fielder_1Base,
        RunBaseDecision_Fielder_2Base,
        RunBaseDecision_Fielder_3Base,
        RunBaseDecision_Fielder_4Base,
        RunBaseDecision_RunnerLocation,
        RunBaseDecision_Runner_SPD,
        RunBaseDecision_Runner_STL,
        RunBaseDecision_Runner_FORM,
        RunBaseDecision_Runner_ENERGY,
        RunBaseDecision_Runner_0Base,
        RunBaseDecision_Runner_1Base,
        RunBaseDecision_Runner_2Base,
        RunBaseDecision_Runner_3Base,
        RunBaseDecision_Runner_4Base,
        RunBaseDecision_Total_0Base,
        RunBaseDecision_Total_1Base,
        RunBaseDecision_Total_2Base,
        RunBaseDecision_Total_3Base,
        RunBaseDecision_Total_4Base,
        RunBaseDecision_Result,

        /// <summary>
        /// This block holds no skill entries, only the ball location, runner destinations 1, 2, 3
        /// and H, and matching totals.
        /// </summary>
        BaseThrow,
        BaseThrow_BallLocation,
        BaseThrow_RunnerDest_1,
        BaseThrow_RunnerDest_2,
        BaseThrow_RunnerDest_3,
        BaseThrow_RunnerDest_H,
        BaseThrow_Total_1,
        BaseThrow_Total_2,
        BaseThrow_Total_3,
        BaseThrow_Total_H,
        BaseThrow_Result,

        /// <summary>
        /// Fielder, baseman and runner each end with OUT and SAFE entries, while Throwouts,
        /// BallLocation and Base are extra entries tied to no role skill.
        /// </summary>
        ThrowOutSuccess,
        ThrowOutSuccess_Throwouts,
        ThrowOutSuccess_BallLocation,
        ThrowOutSuccess_Fielder_THR,
        ThrowOutSuccess_Fielder_FORM,
        ThrowOutSuccess_Fielder_ENERGY,
        ThrowOutSuccess_Fielder_OUT,
        ThrowOutSuccess_Fielder_SAFE,
        ThrowOutSuccess_Base,
        ThrowOutSuccess_Baseman_CAT,
        ThrowOutSuccess_Baseman_FORM,
        ThrowOutSuccess_Baseman_ENERGY,
        ThrowOutSuccess_Baseman_OUT,
        ThrowOutSuccess_Baseman_SAFE,
        ThrowOutSuccess_Runner_SPD,
        ThrowOutSuccess_Runner_SLD,
        ThrowOutSuccess_Runner_STL,
        ThrowOutSuccess_Runner_FORM,
        ThrowOutSuccess_Runner_ENERGY,
        ThrowOutSuccess_Runner_OUT,
        ThrowOutSuccess_Runner_SAFE,
        ThrowOutSuccess_Total_OUT,
        ThrowOutSuccess_Total_SAFE,
        ThrowOutSuccess_Result


    }
}
