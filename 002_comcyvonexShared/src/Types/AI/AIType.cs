/*
 * Tells whether an AI is a single unit or a group.
 */
using System;

namespace com.cyvonex.Shared.Types.AI {
    public enum AIType {
        Single,
        Group
    }
}
