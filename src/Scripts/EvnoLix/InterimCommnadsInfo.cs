/*
 * Holds one step's character animation requests, starting empty, plus an optional command that
 * stays null until set.
 */
using System.Collections.Generic;
using EvnoLix.Csv;

namespace EvnoLix {
    public class InterimCommnadsInfo {
        public List<CharacterEventRequest> CharaEventRequests;
        public CommandData CommnadData;

        public InterimCommnadsInfo() {
            CharaEventRequests = new List<CharacterEventRequest>();
            CommnadData = null;
        }
    }
}
