/*
 * Turns a skit's parsed command rows into character event requests for playback.
 * GetInterimCommands splits the rows into groups, where each screen, sound or wait row closes the
 * open group and sits in a group of its own. GetCharaEventCommands gives one flat list and skips
 * those rows. Both keep the same loop-talk buffer rules, format each message with the player's
 * name through MessageHook, and look up speaker names in MasterDB. Commands has to be filled
 * before either method is called.
 */
using System.Collections.Generic;
using EvnoLix.Csv;

namespace EvnoLix
{
    public class SkitInfo
    {
        // Main
        public CommandMainData           MainData;
        /// <summary>
        /// Parsed rows of the skit's event file, in file order. SkitLoader sets this only when the
        /// file's text was found, so it can still be null, and then both Get methods throw when
        /// they loop over it.
        /// </summary>
        public List<CommandData>         Commands;

        public SkitInfo()
        {
        }

        /// <summary>
        /// Returns groups in command order. Character rows go into the open group's
        /// CharaEventRequests. A screen, sound or wait row gets a new group whose CommnadData is
        /// that row, and then no group is open. Trace for [Talk, Wait, Talk]: the result is G1
        /// holding the talk request, G2 holding the Wait row, and G3 holding the second talk
        /// request. Rows of any type not listed in the switch add nothing, but a group is still
        /// opened for them.
        /// </summary>
        public List<InterimCommnadsInfo> GetInterimCommands()
        {
            var information = new List<InterimCommnadsInfo>();

            // コメント用一時リスト
            var bufLoopMessages = (List<string>)null;

            // グループ
            var eventInfo = (InterimCommnadsInfo)null;
            foreach (var command in Commands)
            {
                // グループ作成
                if (eventInfo == null)
                {
                    eventInfo = new InterimCommnadsInfo();
                    information.Add(eventInfo);
                }

                switch ((CommandData.TYPE)command.type)
                {
                    case CommandData.TYPE.Out_Instant:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterOutInstant(command.slot));
                        break;

                    case CommandData.TYPE.Out_Down:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterOutDown(command.slot));
                        break;

                    case CommandData.TYPE.Out_Slide:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterOutSlide(command.slot));
                        break;

                    case CommandData.TYPE.In_Instant:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterInInstant((CharacterID)command.chara_id, command.slot));
                        break;

                    case CommandData.TYPE.In_Slide:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterInSlide((CharacterID)command.chara_id, command.slot));
                        break;

                    case CommandData.TYPE.In_Walk:
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestCharacterInWalk((CharacterID)command.chara_id, command.slot));
                        break;

                    // A single-line message. The monologue flag is true only for Monologue rows.
                    case CommandData.TYPE.Monologue:
                    case CommandData.TYPE.Talk:
                        var messageslist = new List<string>();
                        messageslist.Add(MessageHook(command.message));
                        eventInfo.CharaEventRequests.Add(new CharacterEventRequestMessage(command.slot, GetCharaNameByMasterDB(command.chara_id), messageslist, ((CommandData.TYPE)command.type).Equals(CommandData.TYPE.Monologue) ? true : false)
                        );
                        break;

                    // Loop-talk lines are only buffered here. The buffer is not tied to a group,
                    // so the finished request lands in whichever group is open when the end row
                    // comes.
                    case CommandData.TYPE.Lool_Talk:
                        if (bufLoopMessages == null)
                        {
                            bufLoopMessages = new List<string>();
                        }
                        bufLoopMessages.Add(MessageHook(command.message));
                        break;

                    // The end row adds its own message as the last line. The whole buffer then
                    // becomes one non-monologue message request that uses the end row's slot and
                    // speaker. An end row with no buffered lines is dropped, message and all.
                    // Lines still buffered when the loop finishes are discarded.
                    case CommandData.TYPE.Loop_Talk_End:
                        if (bufLoopMessages != null)
                        {
                            bufLoopMessages.Add(MessageHook(command.message));
                            eventInfo.CharaEventRequests.Add(new CharacterEventRequestMessage(command.slot, GetCharaNameByMasterDB(command.chara_id), bufLoopMessages, false));
                            bufLoopMessages = null;
                        }
                        break;

                    case CommandData.TYPE.Screen_FadeIn:
                    case CommandData.TYPE.Screen_FadeOut:
                    case CommandData.TYPE.Screen_Flash:
                    case CommandData.TYPE.Screen_Shake:
                    case CommandData.TYPE.Screen_ShakeX:
                    case CommandData.TYPE.Screen_ShakeY:
                    case CommandData.TYPE.Sound_Music:
                    case CommandData.TYPE.Sound_Effect:
                    case CommandData.TYPE.Sound_Voice:
                    case CommandData.TYPE.Sound_Stop:
                    case CommandData.TYPE.Wait:
                        // By this point a group is always open, because the top of the loop opens
                        // one, so this branch always starts a fresh group for the directing row.
                        if (eventInfo != null)
                        {
                            eventInfo = new InterimCommnadsInfo();
                            information.Add(eventInfo);
                        }

                        // 直接セットしても大丈夫。
                        eventInfo.CommnadData = command;

                        // グループ切断
                        eventInfo = null;
                        break;
                }
            }

            return information;
        }

        /// <summary>
        /// Same conversion as GetInterimCommands, with the same loop-talk buffering, but every
        /// request goes into one list. Screen, sound and wait rows fall through the switch and
        /// produce nothing.
        /// </summary>
        public List<CharacterEventRequest> GetCharaEventCommands()
        {
            var eventList = new List<CharacterEventRequest>();

            // コメント用一時リスト
            var bufLoopMessages = (List<string>)null;

            foreach (var command in Commands)
            {
                switch ((CommandData.TYPE)command.type)
                {
                    case CommandData.TYPE.Out_Instant:
                        eventList.Add(new CharacterEventRequestCharacterOutInstant(command.slot));
                        break;

                    case CommandData.TYPE.Out_Down:
                        eventList.Add(new CharacterEventRequestCharacterOutDown(command.slot));
                        break;

                    case CommandData.TYPE.Out_Slide:
                        eventList.Add(new CharacterEventRequestCharacterOutSlide(command.slot));
                        break;

                    case CommandData.TYPE.In_Instant:
                        eventList.Add(new CharacterEventRequestCharacterInInstant((CharacterID)command.chara_id, command.slot));
                        break;

                    case CommandData.TYPE.In_Slide:
                        eventList.Add(new CharacterEventRequestCharacterInSlide((CharacterID)command.chara_id, command.slot));
                        break;

                    case CommandData.TYPE.In_Walk:
                        eventList.Add(new CharacterEventRequestCharacterInWalk((CharacterID)command.chara_id, command.slot));
                        break;

                    case CommandData.TYPE.Monologue:
                    case CommandData.TYPE.Talk:
                        var messagelist = new List<string>();
                        messagelist.Add(MessageHook(command.message));
                        eventList.Add(new CharacterEventRequestMessage(command.slot, GetCharaNameByMasterDB(command.chara_id), messagelist, ((CommandData.TYPE)command.type).Equals(CommandData.TYPE.Monologue) ? true : false)
                        );
                        break;

                    case CommandData.TYPE.Lool_Talk:
                        if (bufLoopMessages == null)
                        {
                            bufLoopMessages = new List<string>();
                        }
                        bufLoopMessages.Add(MessageHook(command.message));
                        break;

                    case CommandData.TYPE.Loop_Talk_End:
                        if (bufLoopMessages != null)
                        {
                            bufLoopMessages.Add(MessageHook(command.message));
                            eventList.Add(new CharacterEventRequestMessage(command.slot, GetCharaNameByMasterDB(command.chara_id), bufLoopMessages, false));
                            bufLoopMessages = null;
                        }
                        break;

#region 演出系は別処理なのでない
#endregion
                }
            }

            return eventList;
        }

        /// <summary>
        /// キャラ名
        /// </summary>
        /// <returns>The chara name by masterDB.</returns>
        /// <param name="charaId">Chara identifier.</param>
        private string GetCharaNameByMasterDB(int charaId)
        {
            // An ID that MasterDB does not know gives an empty name instead of null.
            var data = MasterDB.GetCharacterById(charaId);
            var name = string.Empty;

            if (data != null)
            {
                name = data.character_name;
            }

            return name;
        }

        /// <summary>Hooks the message.</summary>
        /// <returns>The message.</returns>
        /// <param name="message">Message.</param>
        private string MessageHook(string message)
        {
            // 今のところプレイヤー名を入れるだけ
            return string.Format(
                message,
                UserData.userData.info.user_name
            );
        }
    }
}
