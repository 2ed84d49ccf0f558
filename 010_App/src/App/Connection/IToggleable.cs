/*
 * Declares a two-form toggle: one returns a bool, the other sets a value that defaults to false.
 */
namespace App.Connection
{
    internal interface IToggleable
    {
        bool Toggle();

        void Toggle(bool value = false);
    }
}
