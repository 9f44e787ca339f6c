/*
 * Mutable value type holding two integers, x and y, copied on assignment.
 */
using UnityEngine;

public struct CUSTOM_VECTOR2 {
    public int x;
    public int y;

    public CUSTOM_VECTOR2(int x, int y) {
        this.x = x;
        this.y = y;
    }
}
