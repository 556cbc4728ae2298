/*
 * Stateless 2D geometry helpers for the game, plus a factory for per-country team data. Rectangles
 * are passed as a minimum-corner position with a width and height. CircleIntersectCircle and
 * PointBetweenCircleCenters measure through DistanceBetweenPoints, and CalculateAngle converts
 * through ToDegrees. The two rectangle tests are exact complements of each other. The reflection
 * helpers flip or rebuild direction vectors. IdentifiesCountry turns a country enum value into a
 * new GenericCountry built from that country's static members.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using Velvetra.Game.PelriNix.Logic.WindowsStore.Countries;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game {
    public class Statics {
        /// <summary>
        /// Verifica se o objeto1 e o objeto 2 estão indo para direções opostas
        /// </summary>
        public static bool LookingForOppositeDirection(Vector2D obj1, Vector2D obj2, Vector2D dirObj1) {

            // True only when dirObj1 points away from obj2 on both axes: negative X with obj2 to
            // the right, or positive X with obj2 to the left, and likewise on Y. Example: obj1
            // (0,0), obj2 (5,5) and dirObj1 (-1,-1) give true, while dirObj1 (-1,1) gives false. A
            // zero component in dirObj1, or obj2 sharing a coordinate with obj1, gives false.
            if (dirObj1.X < 0.0 && obj2.X > obj1.X) {

                if (dirObj1.Y < 0.0 && obj2.Y > obj1.Y || dirObj1.Y > 0.0 && obj2.Y < obj1.Y) {

                    return true;

                }
            }

            // Mirror of the block above for positive X movement; the Y test is the same in both
            // blocks.
            if (dirObj1.X > 0.0 && obj2.X < obj1.X) {

                if (dirObj1.Y < 0.0 && obj2.Y > obj1.Y || dirObj1.Y > 0.0 && obj2.Y < obj1.Y) {

                    return true;

                }
            }

            return false;

        }

        /// <summary>
        /// Calcula o ângulo entre dois pontos
        /// </summary>
        public static int CalculateAngle(Vector2D ponto1, Vector2D ponto2) {

            // The differences run from ponto2 to ponto1, so the angle is the direction of ponto1
            // as seen from ponto2, and 90 means ponto1 has the larger Y.
            double dx = ponto1.X - ponto2.X;
            double dy = ponto1.Y - ponto2.Y;

            int angle = 0;
            double modulo = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));


            // Axis cases return exact values without trigonometry: dx 0 gives 90 if dy is
            // positive, else 270 (also when both are zero); dy 0 gives 180 for negative dx and 0
            // for positive dx.
            if (dx == 0.0 || dy == 0.0) {

                if (dx == 0) {

                    if (dy > 0.0)

                        return 90;

                    else

                        return 270;

                } else if (dx < 0.0) {

                    return 180;

                } else

                    return 0;
            }


            // Each quadrant takes acos of the component along that quadrant's starting axis and
            // adds the axis's base angle; the cast to int truncates to whole degrees rather than
            // rounding.
            if (dy > 0.0) {


                if (dx > 0.0) {// primeiro quadrante ja validado  como entre 0 e 90 graus

                    // Example: dx 3 and dy 4 give modulo 5, and acos(0.6) ≈ 53.13°, so the result
                    // is 53.
                    angle = (int)ToDegrees((float)Math.Acos(dx / modulo));

                    if (angle == 360)

                        angle = 0;

                } else { //segundo quadrante ativo - entre 90 e 180 graus
                    // Example: dx -4 and dy 3 give acos(3/5) ≈ 53.13°, and adding 90 gives 143.
                    angle = (int)ToDegrees((float)Math.Acos(dy / modulo)) + 90;
                }

            } else {

                if (dx > 0.0) { //quarto quadrante ativo - entre 270 e 360 graus

                    // Example: dx 3 and dy -4 give acos(4/5) ≈ 36.87°, and adding 270 gives 306.
                    angle = (int)ToDegrees((float)Math.Acos((dy * (-1.0)) / modulo)) + 270;

                    if (angle == 0)

                        angle = 360;
                } else { //terceiro quadrante ativo - entre 180 e 270 graus

                    // Example: dx -4 and dy -3 give acos(4/5) ≈ 36.87°, and adding 180 gives 216.
                    angle = (int)ToDegrees((float)Math.Acos((dx * (-1.0)) / modulo)) + 180;
                }

            }

            return angle;

        }

        /// <summary>
        /// Converte graus para radianos
        /// </summary>
        public static float ToRadians(float angle) {

            // Computed in float, so results carry single precision; e.g. 90 gives about 1.5708.
            return angle * (float)Math.PI / 180.0f;

        }

        /// <summary>
        /// Converte radianos em graus
        /// </summary>
        public static float ToDegrees(float radian) {

            // Used by CalculateAngle, also in single precision; e.g. π/2 gives about 90.
            return radian * 180.0f / (float)Math.PI;

        }

        /// <summary>
        /// Verifica se a posição e tamanho de um objeto colidiu com uma determinada area
        /// </summary>
        public static bool VerifyAreaCollision(Vector2D posObj, double widthObj, double heightObj, Vector2D posArea, double widthArea, double heightArea) {

            // True when the object's rectangle reaches outside the area on any side, so this is
            // the exact negation of RectangleCompleteInRetangle with the same arguments, and
            // touching an edge still counts as inside. Example: an area at (0,0) sized 100×100 and
            // an object at (95,10) that is 10 wide give 105 > 100, so the result is true.
            if (posObj.X < posArea.X || posObj.X + widthObj > posArea.X + widthArea ||
            posObj.Y < posArea.Y || posObj.Y + heightObj > posArea.Y + heightArea) {

                return true;

            } else {

                return false;

            }
        }

        /// <summary>
        /// Retorna o ponto onde o circulo colidiu
        /// </summary>
        public static Vector2D CollisionPoint(Vector2D posObj, double widthObj, double heightObj, Vector2D posArea, double widthArea, double heightArea) {

            Vector2D point = posObj;

            // Each coordinate is clamped to the area edge it crossed, and untouched coordinates
            // keep the object's position. The right and bottom checks run after the left and top
            // ones, so they win if an object overshoots both sides. Example: area (0,0) sized
            // 100×100 and an object at (95,40) that is 10 wide give (100,40), the area's right
            // edge rather than the object's corner.
            if (posObj.X < posArea.X) {

                point.X = posArea.X;

            }
            if (posObj.Y < posArea.Y) {

                point.Y = posArea.Y;

            }
            if (posObj.X + widthObj > posArea.X + widthArea) {

                point.X = (posArea.X + widthArea);

            }

            if (posObj.Y + heightObj > posArea.Y + heightArea) {

                point.Y = (posArea.Y + heightArea);
            }

            return point;

        }

        /// <summary>
        /// Retorna o ponto central das duas linhas de colisão dos centers
        /// </summary>
        public static Vector2D PointBetweenCircleCenters(double raio1, double raio2, Vector2D center1, Vector2D center2) {

            // The distance is taken between each position shifted diagonally by its own radius.
            // The gap between the circles is that distance minus both radii, made non-negative.
            double hipotenusa = DistanceBetweenPoints(new Vector2D(center1.X + raio1, center1.Y + raio1), new Vector2D(center2.X + raio2, center2.Y + raio2));

            double distanceBetweenCircles = Math.Abs(hipotenusa - (raio1 + raio2));

            double distanceToReduce = distanceBetweenCircles / 2.0f;

            // Distance to travel from center1 along the line: its radius plus half the gap, which
            // lands in the middle of the gap.
            double hipotenusaToReduce = raio1 + distanceToReduce;

            double newY, newX;

            // Each axis moves from center1 toward center2 by that axis's share of the line
            // (|delta| / hipotenusa) times the travel distance, and the offset passes through
            // float first. Example: radii 1 and 1 with center1 (0,0) and center2 (4,0) give
            // hipotenusa 4, gap 2, travel 2 and the point (2,0). A hipotenusa of 0 divides by zero
            // and gives NaN or infinite coordinates.
            if (center1.Y < center2.Y) {

                newY = center1.Y + (float)(Math.Abs(center1.Y - center2.Y) / hipotenusa * hipotenusaToReduce);

            } else {

                newY = center1.Y - (float)(Math.Abs(center1.Y - center2.Y) / hipotenusa * hipotenusaToReduce);
            }

            if (center1.X < center2.X) {

                newX = center1.X + (float)(Math.Abs(center1.X - center2.X) / hipotenusa * hipotenusaToReduce);

            } else {

                newX = center1.X - (float)(Math.Abs(center1.X - center2.X) / hipotenusa * hipotenusaToReduce);

            }

            return new Vector2D(newX, newY);
        }

        /// <summary>
        /// Calcula a distancia entre dois pontos
        /// </summary>
        public static double DistanceBetweenPoints(Vector2D ponto1, Vector2D ponto2) {

            double resultado = 0.0;

            // Euclidean distance, symmetric in its arguments; e.g. (0,0) and (3,4) give 5.
            resultado = Math.Sqrt(Math.Pow(ponto1.X - ponto2.X, 2) + Math.Pow(ponto1.Y - ponto2.Y, 2));

            return resultado;

        }

        public static Vector2D ReflectDirection(Vector2D collisionPoint, Vector2D objCenter) {

            // The angle is measured from the Y axis using absolute differences, so for finite
            // input the returned (cos, sin) pair is a unit vector with no negative component.
            // Example: collision (3,0) and centre (0,4) give atan(3/4) ≈ 0.6435 rad and (0.8,
            // 0.6). A zero Y difference with a nonzero X gives atan(∞) = π/2, about (0,1), and
            // equal points give NaN.
            double angle = Math.Atan(Math.Abs(collisionPoint.X - objCenter.X) / Math.Abs(collisionPoint.Y - objCenter.Y));

            float cossenoAlfa = (float)Math.Cos(angle);
            float senoAlfa = (float)Math.Sin(angle);

            return new Vector2D(cossenoAlfa, senoAlfa);
        }

        /// <summary>
        /// Verefica se duas esferas colidiram
        /// </summary>
        /// <param name="raio1">raio da primeira esfera</param>
        /// <param name="raio2">raio da segunda esfera</param>
        /// <param name="center1">centro da primeira esfera</param>
        /// <param name="center2">centro da segunda esfera</param>
        public static bool CircleIntersectCircle(float raio1, float raio2, Vector2D center1, Vector2D center2) {

            // Touching counts as a hit because the test is <=; e.g. radii 1 and 2 with centres 3
            // apart return true.
            double distance = DistanceBetweenPoints(center1, center2);

            float areaInteracao = raio1 + raio2;
            if (distance <= areaInteracao)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Calcula a diferença entre dois pontos
        /// </summary>
        public static Vector2D DifferenceBetweenPoints(Vector2D p1, Vector2D p2) {

            // The result is p1 minus p2, the vector from p2 to p1.
            double deltaX = p1.X - p2.X;
            double deltaY = p1.Y - p2.Y;

            return new Vector2D(deltaX, deltaY);

        }

        /// <summary>
        /// calcula se o retangulo 1 esta completamente contido no retangulo 2
        /// </summary>
        public static bool RectangleCompleteInRetangle(Vector2D posObj1, double widthObj1, double heightObj1, Vector2D posObj2, double widthObj2, double heightObj2) {

            // Edges may coincide: equal left, right, top or bottom edges still count as contained.
            if (

            posObj1.X >= posObj2.X && posObj1.X + widthObj1 <= posObj2.X + widthObj2 &&
            posObj1.Y >= posObj2.Y && posObj1.Y + heightObj1 <= posObj2.Y + heightObj2) {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Soma dois vetores
        /// </summary>
        public static Vector2D AddVector2D(Vector2D v1, Vector2D v2) {

            return new Vector2D(v1.X + v2.X, v1.Y + v2.Y);

        }

        /// <summary>
        /// Normaliza um vetor invertendo sua direção
        /// </summary>
        public static Vector2D NormalizeVector(Vector2D vector) {

            // Returns the unit vector pointing the opposite way, e.g. (3,4) becomes (-0.6,-0.8). A
            // zero vector divides 0 by 0 and yields NaN components.
            double x = vector.X, y = vector.Y;

            double num = Math.Sqrt(x * x + y * y);

            return new Vector2D(-x / num, -y / num);
        }

        /// <summary>
        /// Normaliza um vetor mantendo sua direção
        /// </summary>
        public static Vector2D NormalizeVector2(Vector2D vector) {

            // Same as NormalizeVector without the sign flip, e.g. (3,4) becomes (0.6,0.8); a zero
            // vector also yields NaN.
            double x = vector.X, y = vector.Y;

            double num = Math.Sqrt(x * x + y * y);

            return new Vector2D(x / num, y / num);

        }

        /// <summary>
        /// Reflecte a direção caso um objeto se encontre com outro
        /// Com base no center do objeto e os 4 cantos (esquerda, direita, acima, abaixo)
        /// </summary>
        public static Vector2D Reflection8Cantos(
            Vector2D centerPos, Vector2D target, double targetWidth,
            double targetHeight, Vector2D direction)
        {
            //canto superior esquerda
            if (centerPos.X < target.X && centerPos.Y < target.Y)
            {

                // centerPos is above and left of the target (smaller X and Y). Both components
                // reverse here, as they do in each of the four corner regions where centerPos lies
                // beyond the target on both axes.
                direction.X *= -1;
                direction.Y *= -1;

                //canto inferior esquerda
            }
            else if (centerPos.X < target.X && centerPos.Y > target.Y + targetHeight)
            {

                direction.X *= -1;
                direction.Y *= -1;

                //canto superior direita
            }
            else if (centerPos.X > target.X + targetWidth && centerPos.Y < target.Y)
            {

                direction.X *= -1;
                direction.Y *= -1;

                //canto inferior direita
            }
            else if (centerPos.X > target.X + targetWidth && centerPos.Y > target.Y + targetHeight)
            {

                direction.X *= -1;
                direction.Y *= -1;

            }
            else if (centerPos.X < target.X || centerPos.X > target.X + targetWidth)
            {

                // Beside the target horizontally only, so just X reverses. Example: target (0,0)
                // sized 10×10, centerPos (-2,5) and direction (1,0.5) give (-1,0.5).
                direction.X *= -1;

            }
            else if (centerPos.Y < target.Y || centerPos.Y > target.Y + targetHeight)
            {

                // Above or below the target only, so just Y reverses.
                direction.Y *= -1;

            }

            // A centre inside the target, or exactly on an edge line, matches no branch and the
            // direction comes back unchanged.
            return direction;
        }

        /// <summary>
        /// Identifies the country have been selected by the user or the another player
        /// </summary>
        public static GenericCountry IdentifiesCountry(ButtonSoccerConstants.Countries p)
        {
            GenericCountry country;

            // Each call builds a new GenericCountry from the six static members of the matching
            // country class, always passed in the same order.
            switch (p)
            {
                case ButtonSoccerConstants.Countries.Brazil:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Brazil.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Italy:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Italy.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Japain:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Japain.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Mexico:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Mexico.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Nigeria:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Nigeria.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Spain:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Spain.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Uruguay:

                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.FactorWin
                        );

                    break;

                case ButtonSoccerConstants.Countries.Taiti:

                    // Taiti's data comes from the imported PelriNix WindowsStore Countries
                    // namespace, unlike the other countries.
                    country = new GenericCountry(
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.RoundFlag,
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.Text,
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.GoalKeeper,
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.ButtonUnderReflector,
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.ButtonOnGame,
                        Velvetra.Game.PelriNix.Logic.WindowsStore.Countries.Taiti.FactorWin
                        );

                    break;

                default:

                    // Any enum value without its own case falls back to Uruguay's data.
                    country = new GenericCountry(
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.RoundFlag,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.Text,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.GoalKeeper,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.ButtonUnderReflector,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.ButtonOnGame,
                        Velvetra.Game.ButtonSoccer.Logic.Countries.Uruguay.FactorWin
                        );

                    break;
            }
            return country;
        }

    }
}
