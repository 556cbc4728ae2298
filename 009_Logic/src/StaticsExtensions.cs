/*
 * Each extension method forwards its arguments unchanged to the Statics method of the same name
 * and returns that result, so callers can write the call in instance form on the country or
 * vector.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// The extension forms of Statics that ButtonSoccerController and CpuPlayer call.
    /// </summary>
    public static class StaticsExtensions
    {
        public static GenericCountry IdentifiesCountry(this ButtonSoccerConstants.Countries country)
        {
            return Statics.IdentifiesCountry(country);
        }

        public static Vector2D NormalizeVector2(this Vector2D vector)
        {
            return Statics.NormalizeVector2(vector);
        }

        public static double DistanceBetweenPoints(this Vector2D point1, Vector2D point2)
        {
            return Statics.DistanceBetweenPoints(point1, point2);
        }
    }
}
