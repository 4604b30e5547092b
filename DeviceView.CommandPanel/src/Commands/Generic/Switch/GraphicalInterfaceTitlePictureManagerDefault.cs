/*
 * Chooses the title picture of a two-state switch control from the control's current flags.
 * GetState reads the visibility, enablement and activation of the whole control and of each of its
 * two states from the graphical interface, and ORs the matching SwitchCommandGraphicalState flags
 * together. UpdateTitlePicture lets an optional handler rewrite that combination, looks it up in
 * the StateTitlePictures table and writes the result to the interface's TitlePicture. Assigning a
 * new table calls the owner back through the updater delegate, so it can refresh the picture at
 * once. The static helpers and the default handler are ready-made rewrites that make several flag
 * combinations share one picture.
 */
namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
    using System.Collections.Generic;
    using System.Drawing;

    public class GraphicalInterfaceTitlePictureManagerDefault
    {
        /// <summary>
        /// GetState reads it and UpdateTitlePicture writes to it, neither with a null check, so a
        /// non-null interface must be passed to the constructor before either is called.
        /// </summary>
        readonly private ISwitchCommandGraphicalInterface graphicalInterface = null;

        /// <summary>
        /// Called after each assignment of StateTitlePictures; when null, nobody is notified.
        /// </summary>
        readonly private TitlePictureUpdaterHandler titlePictureUpdaterHandler = null;

        /// Title pictures corresponding to the AND of set of flags candidates to represent the current state of the Graphical interface.
        /// Should NOT be null.
        private IDictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = null;

        /// Handler to update the state before the title picture is chosen.
        /// If null, no update is done.
        public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
        {
            get
            {
                return titlePictureGraphicalStateUpdateHandler;
            }
            set
            {
                titlePictureGraphicalStateUpdateHandler = value;
            }
        }

        public GraphicalInterfaceTitlePictureManagerDefault(
            ISwitchCommandGraphicalInterface graphicalInterface,
            TitlePictureUpdaterHandler titlePictureUpdaterHandler)
        {
            this.graphicalInterface = graphicalInterface;

            this.titlePictureUpdaterHandler = titlePictureUpdaterHandler;
        }

        /// Handler enabling to update the titlePictureGraphicalState BEFORE getting the GraphicalInterface.TitlePicture (To let the possibility to add / remove some graphical states).
        /// If not null, used after a GetTitlePictureGraphicalState.
        private SwitchCommandGraphicalStateUpdateHandler titlePictureGraphicalStateUpdateHandler = null;

        /// <summary>
        /// The setter stores the new table before firing the updater, so a callback that calls
        /// UpdateTitlePicture already sees the new entries.
        /// </summary>
        public IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
        {
            get
            {
                return stateTitlePictures;
            }
            set
            {
                stateTitlePictures = value;

                if (titlePictureUpdaterHandler != null)
                {
                    titlePictureUpdaterHandler();
                }
            }
        }


        /// <summary>
        /// Builds the combination from scratch on each call, starting from NullState and adding one
        /// flag per true property; for example, a visible, enabled control whose only other true
        /// property is the first state's activation yields Visible | Enabled | FirstStateOn.
        /// </summary>
        public SwitchCommandGraphicalState GetState()
        {
            SwitchCommandGraphicalState titlePictureGraphicalState = SwitchCommandGraphicalState.NullState;

            if (graphicalInterface.Visible)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.Visible;
            }

            if (graphicalInterface.Enabled)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.Enabled;
            }

            if (graphicalInterface.FirstStateVisible)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.FirstStateVisible;
            }

            if (graphicalInterface.FirstStateEnabled)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.FirstStateEnabled;
            }

            bool firstStateOn = graphicalInterface.FirstStateIsActivated();
            if (firstStateOn)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.FirstStateOn;
            }

            if (graphicalInterface.SecondStateVisible)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.SecondStateVisible;
            }

            if (graphicalInterface.SecondStateEnabled)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.SecondStateEnabled;
            }


            bool secondStateOn = graphicalInterface.SecondStateIsActivated();
            if (secondStateOn)
            {
                titlePictureGraphicalState |= SwitchCommandGraphicalState.SecondStateOn;
            }

            return titlePictureGraphicalState;
        }

        /// <summary>
        /// The lookup needs an exact key match. A combination that is not a key, or a null table,
        /// assigns a null picture, which clears the previous picture rather than keeping it.
        /// </summary>
        public void UpdateTitlePicture()
        {
            SwitchCommandGraphicalState state = GetState();

            // The handler runs before the lookup so it can add or drop flags, letting several real
            // states map to one table key.
            if (TitlePictureGraphicalStateUpdateHandler != null)
            {
                state = TitlePictureGraphicalStateUpdateHandler(this, state);
            }

            Image image = null;
            if (StateTitlePictures != null)
            {
                bool containsKey = StateTitlePictures.ContainsKey(state);
                if (containsKey)
                {
                    image = StateTitlePictures[state];
                }
            }

            graphicalInterface.TitlePicture = image;
        }

        /// <summary>
        /// Matches the way UpdateTitlePicture calls the handler, so it can be assigned to
        /// TitlePictureGraphicalStateUpdateHandler. Any combination without the Enabled flag
        /// collapses to NullState, so every disabled look shares the single picture stored under
        /// NullState.
        /// </summary>
        public SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandlerDefault(object sender, SwitchCommandGraphicalState state)
        {
            bool enabled = ((state & SwitchCommandGraphicalState.Enabled) != 0);
            if (!enabled)
            {
                state = SwitchCommandGraphicalState.NullState;
            }

            return state;
        }

        /// <summary>
        /// Clears the three first-state flags and keeps every other bit, so states that differ only
        /// in the first state map to the same key; for example, Enabled | FirstStateOn becomes
        /// Enabled.
        /// </summary>
        public static SwitchCommandGraphicalState _RemoveFirstStateData(SwitchCommandGraphicalState state)
        {
            const SwitchCommandGraphicalState MASK_ALL_BUT_FIRST_STATE =
                ~(
                    SwitchCommandGraphicalState.FirstStateEnabled |
                    SwitchCommandGraphicalState.FirstStateOn |
                    SwitchCommandGraphicalState.FirstStateVisible
                );

            state &= MASK_ALL_BUT_FIRST_STATE;

            return state;
        }


        /// <summary>
        /// Same as _RemoveFirstStateData but for the three second-state flags; a handler can chain
        /// the two to ignore both states.
        /// </summary>
        public static SwitchCommandGraphicalState _RemoveSecondStateData(SwitchCommandGraphicalState state)
        {
            const SwitchCommandGraphicalState MASK_ALL_BUT_SECOND_STATE =
                ~(
                    SwitchCommandGraphicalState.SecondStateEnabled |
                    SwitchCommandGraphicalState.SecondStateOn |
                    SwitchCommandGraphicalState.SecondStateVisible
                );

            state &= MASK_ALL_BUT_SECOND_STATE;

            return state;
        }

        /// <summary>
        /// Parameterless callback type for the notification sent when the picture table is
        /// replaced.
        /// </summary>
        public delegate void TitlePictureUpdaterHandler();

    }
}
