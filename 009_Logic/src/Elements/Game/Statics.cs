/*
 * Stateless geometry helpers for the game logic, plus a lookup that turns a country enum value
 * into a filled GenericCountry. The geometry covers angles in whole degrees, point distances and
 * differences, rectangle containment and edge clamping, circle overlap, unit vectors, and
 * direction flips off a rectangle. Rectangles are passed as a position plus width and height,
 * where the position is the corner with the smallest X and Y. CalculateAngle uses ToDegrees, and
 * PointBetweenCircleCenters and CircleIntersectCircle use DistanceBetweenPoints. No state is kept
 * between calls.
 */
using System;
using Velvetra.Game.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Statics
    {
        /// <summary>
        /// Returns true only when obj2 lies behind obj1 on both axes, relative to dirObj1, meaning
        /// on the side each component points away from. A zero component on either axis gives
        /// false. Example: obj1 (0,0), obj2 (5,5) and dirObj1 (-1,-1) return true, while dirObj1
        /// (-1,0) returns false.
        /// </summary>
        public static bool LookingForOppositeDirection(Vector2D obj1, Vector2D obj2, Vector2D dirObj1)
        {
            if (dirObj1.X < 0 && obj2.X > obj1.X)
            {
                if (dirObj1.Y < 0)
                    return obj2.Y > obj1.Y;
                else if (dirObj1.Y > 0)
                    return obj2.Y < obj1.Y;
            }
            if (dirObj1.X > 0 && obj2.X < obj1.X)
            {
                if (dirObj1.Y < 0)
                    return obj2.Y > obj1.Y;
                else if (dirObj1.Y > 0)
                    return obj2.Y < obj1.Y;
            }
            return false;
        }

        /// <summary>
        /// Returns the direction from ponto2 to ponto1 in whole degrees, with 0 along +X and 90
        /// along +Y. Each quadrant takes an arc cosine between 0 and 90 and adds that quadrant's
        /// base, and the int cast truncates. Example: ponto1 (4,3) and ponto2 (0,0) give acos(0.8)
        /// = 36.87, so 36.
        /// </summary>
        public static int CalculateAngle(Vector2D ponto1, Vector2D ponto2)
        {
            double deltaX = ponto1.X - ponto2.X;
            double deltaY = ponto1.Y - ponto2.Y;

            int angleFinal = 0;

            double hypotenuse = Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2));

            // Axis-aligned deltas return before any division, so a zero hypotenuse is never
            // divided by; equal points take the deltaX == 0 branch and return 270.
            if (deltaX == 0 || deltaY == 0)
            {
                if (deltaX == 0)
                {
                    //90 ou 270
                    if (deltaY > 0)
                        return 90;
                    else
                        return 270;
                }
                else
                {
                    //180 ou 0
                    if (deltaX < 0)
                        return 180;
                    else
                        return 0;
                }
            }
            else
            {
                if (deltaY > 0)
                {
                    if (deltaX > 0)
                    {
                        angleFinal = (int)ToDegrees((float)Math.Acos(deltaX / hypotenuse));
                        if (angleFinal == 360)
                            angleFinal = 0;
                    }
                    else
                        angleFinal = (int)ToDegrees((float)Math.Acos(deltaY / hypotenuse)) + 90;
                }
                else
                {
                    if (deltaX > 0)
                    {
                        // deltaY is negated so the cosine argument is positive. Example: deltas
                        // (4,-3) give acos(3/5) = 53.13, so 53 + 270 = 323, which matches 360
                        // minus 36.87 truncated.
                        angleFinal = (int)ToDegrees((float)Math.Acos((deltaY * -1) / hypotenuse)) + 270;
                        if (angleFinal == 0)
                            angleFinal = 360;
                    }
                    else
                        angleFinal = (int)ToDegrees((float)Math.Acos((deltaX * -1) / hypotenuse)) + 180;
                }
            }

            return angleFinal;

        }

        /// <summary>
        /// Single-precision degrees to radians; 180 becomes about 3.14159.
        /// </summary>
        public static float ToRadians(float angle)
        {
            return angle * (float)Math.PI / 180.0f;
        }

        /// <summary>
        /// Used by CalculateAngle, which truncates the result to an int.
        /// </summary>
        public static float ToDegrees(float radian)
        {
            return radian * 180 / (float)Math.PI;
        }

        /// <summary>
        /// Returns true when the object rectangle extends past any edge of the area, so it is the
        /// exact negation of RectangleCompleteInRetangle with the same arguments. Touching an edge
        /// still counts as inside. Example: area (0,0) 100x100 and object (95,10) of width 10 give
        /// 105 &gt; 100, so true.
        /// </summary>
        public static bool VerifyAreaCollision(Vector2D posObj, double widthObj, double heightObj, Vector2D posArea, double widthArea, double heightArea)
        {
            if ((posObj.X < posArea.X || posObj.X + widthObj > posArea.X + widthArea) ||
                (posObj.Y < posArea.Y || posObj.Y + heightObj > posArea.Y + heightArea))
            {
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Clamps the position onto the area border on each axis that overflows. Left and top
        /// overflow snap to the area position; right and bottom overflow snap to the far edge
        /// itself, not the edge minus the object size. The far-edge checks run last, so an object
        /// larger than the area ends on the far edge. Example: area (0,0) 100x100 and object
        /// (-5,50) give (0,50).
        /// </summary>
        public static Vector2D CollisionPoint(Vector2D posObj, double widthObj, double heightObj, Vector2D posArea, double widthArea, double heightArea)
        {
            Vector2D collisionPoint = posObj;
            if (posObj.X < posArea.X)
            {
                collisionPoint.X = posArea.X;
            }
            if (posObj.Y < posArea.Y)
            {
                collisionPoint.Y = posArea.Y;
            }
            if (posObj.X + widthObj > posArea.X + widthArea)
            {
                collisionPoint.X = posArea.X + widthArea;
            }
            if (posObj.Y + heightObj > posArea.Y + heightArea)
            {
                collisionPoint.Y = posArea.Y + heightArea;
            }

            return collisionPoint;
        }

        /// <summary>
        /// Returns the point midway across the gap between two circles, on the line from center1
        /// toward center2. The distance is measured between the inputs shifted by their own radius
        /// on both axes, while the direction ratios use the unshifted inputs. Example: radii 1 and
        /// 1 with centers (0,0) and (4,0) give distance 4, gap 2, x = 2, result (2,0).
        /// </summary>
        public static Vector2D PointBetweenCircleCenters(double raio1, double raio2, Vector2D center1, Vector2D center2)
        {

            double distancia = DistanceBetweenPoints(new Vector2D(center1.X + raio1, center1.Y + raio1),
                                                    new Vector2D(center2.X + raio2,
                                                    center2.Y + raio2));
            // Absolute value: overlapping circles still give a positive gap, so the point moves
            // past raio1 by half the overlap.
            double diferencaDistancias = Math.Abs(distancia - (raio1 + raio2));
            double pEntre = diferencaDistancias / 2.0;
            double x = raio1 + pEntre;

            double Y;
            // The ratios use absolute differences, so each step's sign comes from comparing
            // coordinates; a zero distancia makes the ratios NaN or infinite.
            if (center1.Y < center2.Y)
            {
                Y = center1.Y + (float)(Math.Abs(center1.Y - center2.Y) / distancia * x);
            }
            else
            {
                Y = center1.Y - (float)(Math.Abs(center1.Y - center2.Y) / distancia * x);
            }
            double X;
            if (center1.X < center2.X)
            {
                X = center1.X + (float)(Math.Abs(center1.X - center2.X) / distancia * x);
            }
            else
            {
                X = center1.X - (float)(Math.Abs(center1.X - center2.X) / distancia * x);
            }

            return new Vector2D(X, Y);
        }

        /// <summary>
        /// Euclidean distance; (0,0) and (3,4) give 5.
        /// </summary>
        public static double DistanceBetweenPoints(Vector2D ponto1, Vector2D ponto2)
        {
            return Math.Sqrt(Math.Pow(ponto1.X - ponto2.X, 2) + Math.Pow(ponto1.Y - ponto2.Y, 2));
        }

        /// <summary>
        /// Builds a unit vector from the angle whose tangent is the horizontal offset over the
        /// vertical offset. Absolute offsets keep that angle between 0 and 90 degrees, so signs are
        /// lost and callers must apply them. Example: offsets (3,4) give 36.87 degrees and (0.8,
        /// 0.6). A zero vertical offset gives an infinite ratio, so roughly (0,1).
        /// </summary>
        public static Vector2D ReflectDirection(Vector2D collisionPoint, Vector2D objCenter)
        {
            double angle = Math.Atan(Math.Abs(collisionPoint.X - objCenter.X) / Math.Abs(collisionPoint.Y - objCenter.Y));
            float vX = (float)Math.Cos(angle);
            float vY = (float)Math.Sin(angle);

            return new Vector2D(vX, vY);
        }

        /// <summary>
        /// Touching circles count as intersecting because the test is &lt;=; centers 5 apart with
        /// radii 2 and 3 return true.
        /// </summary>
        public static bool CircleIntersectCircle(float raio1, float raio2, Vector2D center1, Vector2D center2)
        {
            double distance = DistanceBetweenPoints(center1, center2);

            float raiosSum = raio1 + raio2;

            if (distance <= raiosSum)
                return true;

            return false;
        }

        /// <summary>
        /// p1 minus p2, the vector from p2 to p1.
        /// </summary>
        public static Vector2D DifferenceBetweenPoints(Vector2D p1, Vector2D p2)
        {
            double vX = p1.X - p2.X;
            double vY = p1.Y - p2.Y;

            return new Vector2D(vX, vY);
        }

        /// <summary>
        /// Edges are inclusive, so an object flush with the container border is still inside.
        /// </summary>
        public static bool RectangleCompleteInRetangle(Vector2D posObj1, double widthObj1, double heightObj1, Vector2D posObj2, double widthObj2, double heightObj2)
        {
            if (posObj1.X >= posObj2.X && posObj1.X + widthObj1 <= posObj2.X + widthObj2 &&
                posObj1.Y >= posObj2.Y && posObj1.Y + heightObj1 <= posObj2.Y + heightObj2)
            {
                return true;
            }
            else
                return false;
        }

        public static Vector2D AddVector2D(Vector2D v1, Vector2D v2)
        {
            return new Vector2D(v1.X + v2.X, v1.Y + v2.Y);
        }

        /// <summary>
        /// Returns the unit vector pointing opposite the input, unlike NormalizeVector2; (3,4)
        /// becomes (-0.6,-0.8). A zero vector gives NaN components.
        /// </summary>
        public static Vector2D NormalizeVector(Vector2D vector)
        {
            double x = vector.X;
            double y = vector.Y;
            double v = Math.Sqrt((x * x) + (y * y));

            return new Vector2D(-x / v, -y / v);
        }

        /// <summary>
        /// Same direction as the input: (3,4) becomes (0.6,0.8).
        /// </summary>
        public static Vector2D NormalizeVector2(Vector2D vector)
        {
            double x = vector.X;
            double y = vector.Y;
            double v = Math.Sqrt((x * x) + (y * y));

            return new Vector2D(x / v, y / v);
        }

        /// <summary>
        /// Flips direction by where centerPos lies around the target. Outside on both axes flips
        /// both components; outside only left or right flips X; outside only above or below flips
        /// Y; inside or on an edge keeps it. The corner test must come first, or corners would
        /// match the X-only branch. Example: target (0,0) 10x10, centerPos (12,5) and direction
        /// (1,1) give (-1,1).
        /// </summary>
        public static Vector2D Reflection8Cantos(Vector2D centerPos, Vector2D target, double targetWidth, double targetHeight, Vector2D direction)
        {
            if ((centerPos.X < target.X && centerPos.Y < target.Y) ||
                (centerPos.X < target.X && centerPos.Y > target.Y + targetHeight) ||
                (centerPos.X > target.X + targetWidth && centerPos.Y < target.Y) ||
                (centerPos.X > target.X + targetWidth && centerPos.Y > target.Y + targetHeight))
            {
                direction.X *= -1;
                direction.Y *= -1;
            }
            else if (centerPos.X < target.X || centerPos.X > target.X + targetWidth)
            {
                direction.X *= -1;
            }
            else if (centerPos.Y < target.Y || centerPos.Y > target.Y + targetHeight)
            {
                direction.Y *= -1;
            }

            return direction;
        }
        /// <summary>
        /// Identifica qual é o time da enumeração ButtonSoccerConstants.Countries e
        /// devolve uma classe com as propriedades já carregadas com o PAIS identificado
        /// </summary>
        /// <param name="p">A enumeração que possui as informações dos paises</param>
        /// <returns></returns>
        public static GenericCountry IdentifiesCountry(ButtonSoccerConstants.Countries p)
        {
            // Each named case copies the same six properties from its matching Countries entry
            // into a new GenericCountry.
            switch (p)
            {
                case ButtonSoccerConstants.Countries.Argentina:
                {
                    return new GenericCountry(Countries.Argentina.RoundFlag, Countries.Argentina.Text, Countries.Argentina.GoalKeeper, Countries.Argentina.ButtonUnderReflector, Countries.Argentina.ButtonOnGame, Countries.Argentina.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Brazil:
                {
                    return new GenericCountry(Countries.Brazil.RoundFlag, Countries.Brazil.Text, Countries.Brazil.GoalKeeper, Countries.Brazil.ButtonUnderReflector, Countries.Brazil.ButtonOnGame, Countries.Brazil.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Cameroon:
                {
                    return new GenericCountry(Countries.Cameroon.RoundFlag, Countries.Cameroon.Text, Countries.Cameroon.GoalKeeper, Countries.Cameroon.ButtonUnderReflector, Countries.Cameroon.ButtonOnGame, Countries.Cameroon.FactorWin);
                }
                case ButtonSoccerConstants.Countries.England:
                {
                    return new GenericCountry(Countries.England.RoundFlag, Countries.England.Text, Countries.England.GoalKeeper, Countries.England.ButtonUnderReflector, Countries.England.ButtonOnGame, Countries.England.FactorWin);
                }
                case ButtonSoccerConstants.Countries.France:
                {
                    return new GenericCountry(Countries.France.RoundFlag, Countries.France.Text, Countries.France.GoalKeeper, Countries.France.ButtonUnderReflector, Countries.France.ButtonOnGame, Countries.France.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Germany:
                {
                    return new GenericCountry(Countries.Germany.RoundFlag, Countries.Germany.Text, Countries.Germany.GoalKeeper, Countries.Germany.ButtonUnderReflector, Countries.Germany.ButtonOnGame, Countries.Germany.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Italy:
                {
                    return new GenericCountry(Countries.Italy.RoundFlag, Countries.Italy.Text, Countries.Italy.GoalKeeper, Countries.Italy.ButtonUnderReflector, Countries.Italy.ButtonOnGame, Countries.Italy.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Japain:
                {
                    return new GenericCountry(Countries.Japain.RoundFlag, Countries.Japain.Text, Countries.Japain.GoalKeeper, Countries.Japain.ButtonUnderReflector, Countries.Japain.ButtonOnGame, Countries.Japain.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Mexico:
                {
                    return new GenericCountry(Countries.Mexico.RoundFlag, Countries.Mexico.Text, Countries.Mexico.GoalKeeper, Countries.Mexico.ButtonUnderReflector, Countries.Mexico.ButtonOnGame, Countries.Mexico.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Netherlands:
                {
                    return new GenericCountry(Countries.Netherlands.RoundFlag, Countries.Netherlands.Text, Countries.Netherlands.GoalKeeper, Countries.Netherlands.ButtonUnderReflector, Countries.Netherlands.ButtonOnGame, Countries.Netherlands.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Nigeria:
                {
                    return new GenericCountry(Countries.Nigeria.RoundFlag, Countries.Nigeria.Text, Countries.Nigeria.GoalKeeper, Countries.Nigeria.ButtonUnderReflector, Countries.Nigeria.ButtonOnGame, Countries.Nigeria.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Portugal:
                {
                    return new GenericCountry(Countries.Portugal.RoundFlag, Countries.Portugal.Text, Countries.Portugal.GoalKeeper, Countries.Portugal.ButtonUnderReflector, Countries.Portugal.ButtonOnGame, Countries.Portugal.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Russia:
                {
                    return new GenericCountry(Countries.Russia.RoundFlag, Countries.Russia.Text, Countries.Russia.GoalKeeper, Countries.Russia.ButtonUnderReflector, Countries.Russia.ButtonOnGame, Countries.Russia.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Spain:
                {
                    return new GenericCountry(Countries.Spain.RoundFlag, Countries.Spain.Text, Countries.Spain.GoalKeeper, Countries.Spain.ButtonUnderReflector, Countries.Spain.ButtonOnGame, Countries.Spain.FactorWin);
                }
                case ButtonSoccerConstants.Countries.Uruguay:
                {
                    return new GenericCountry(Countries.Uruguay.RoundFlag, Countries.Uruguay.Text, Countries.Uruguay.GoalKeeper, Countries.Uruguay.ButtonUnderReflector, Countries.Uruguay.ButtonOnGame, Countries.Uruguay.FactorWin);
                }
                // USA shares the default branch, so any enum value without its own case also
                // yields the USA settings.
                case ButtonSoccerConstants.Countries.USA:
                default:
                {
                    return new GenericCountry(Countries.USA.RoundFlag, Countries.USA.Text, Countries.USA.GoalKeeper, Countries.USA.ButtonUnderReflector, Countries.USA.ButtonOnGame, Countries.USA.FactorWin);
                }
            }
        }
    }
}
