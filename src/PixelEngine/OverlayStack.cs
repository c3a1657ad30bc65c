/*
 * Keeps a stack of elements and makes only the top one the wrapper's child, so drawing, updates
 * and input reach just that element. Popping restores the element below, or leaves no child when
 * the stack empties.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PixelEngine
{
    // Wrapper whose child is the top element of a stack of elements
    public class OverlayStack : UIElementWrapper
    {
        public int Count => elementStack.Count;

        private Stack<UIElement> elementStack = new Stack<UIElement>();

        public void PushElement(UIElement element)
        {
            elementStack.Push(element);
            Child = element;
        }

        public UIElement PopElement()
        {
            // Stack<T>.Pop throws InvalidOperationException when Count is 0.
            UIElement result = elementStack.Pop();
            if (elementStack.Count > 0)
            {
                Child = elementStack.Peek();
                return result;
            }

            Child = null;
            return result;
        }

        public void Clear()
        {
            elementStack.Clear();
            Child = null;
        }
    }
}
